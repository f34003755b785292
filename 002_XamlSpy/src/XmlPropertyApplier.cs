/*
 * Applies property values written as XAML fragments to an existing object. Entries collected
 * through AddEntry or AddEntryItem are written into markup for a fresh element of the root type,
 * as attributes, property elements or raw content, and XamlResourceLoader.Load parses that markup.
 * ApplyTo then copies each entry's property from the parsed object onto the target instance,
 * through the dependency property when there is one and otherwise through the CLR property.
 * SetPropertyValue runs all three steps for a single value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Windows.UI.Xaml;

internal sealed class XmlPropertyApplier
{
    private PropertyIndex _propertyIndex;
    /// <summary>
    /// Entries are kept in insertion order; BuildMarkup writes them and ApplyTo copies them in that
    /// order.
    /// </summary>
    private List<PropertyEntry> _elements = new List<PropertyEntry>();

    public XmlPropertyApplier(Type rootType)
    {
        if (rootType == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650833974));
        }

        this._propertyIndex = PropertyIndex.FromType(rootType);
    }

    public void AddEntry(string selector, string xml, bool isAttribute)
    {
        var entry = new PropertyEntry();
        entry.SetName(selector);
        entry.SetValue(xml);
        entry.SetIsAttribute(isAttribute);
        this.AddEntryItem(entry);
    }

    public void AddEntryItem(PropertyEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650834369));
        }

        this._elements.Add(entry);
    }

    public object BuildMarkup()
    {
        var builder = new StringBuilder();
        var settings = new XmlWriterSettings()
        {
            NamespaceHandling = NamespaceHandling.OmitDuplicates
            , OmitXmlDeclaration = true
        };

        using (var xmlWriter = XmlWriter.Create(builder, settings))
        {
            // The root element is named after the type's short name and placed in its XML
            // namespace.
            var rootElementName = this._propertyIndex.GetTypeInfo().Name;
            var ns = TypeNameHelper.GetXmlNamespace(this._propertyIndex.GetTypeInfo());
            var prefix = StringDecoder.Decode(-1650834384);
            // For one namespace value the root is written without a prefix; for any other, a
            // prefix is used and an extra attribute carrying that namespace value is written
            // alongside.
            if (ns == StringDecoder.Decode(-1650834396))
            {
                prefix = null;
            }

            xmlWriter.WriteStartElement(prefix, rootElementName, ns);
            if (prefix != null)
            {
                xmlWriter.WriteAttributeString(StringDecoder.Decode(-1650834332), StringDecoder.Decode(-1650834396));
            }

            foreach (var item in this._elements)
            {
                // Entries without a value are left out of the markup; ApplyTo treats them as
                // clearing the property.
                if (item.GetValue() == null)
                {
                    continue;
                }

                if (item.GetName() != null)
                {
                    string itemNs = null;
                    // A dotted name refers to a property declared on another type. It must appear
                    // in the converter's property list, and its XML namespace comes from the owner
                    // type; an unknown name throws ArgumentException.
                    bool prefixInNode = item.GetName().IndexOf('.') != -1;
                    if (prefixInNode)
                    {
                        var prefixedProperty = ConverterResolver.DefaultConverter.GetAllProperties().FirstOrDefault(p => p.GetPropertyName() == item.GetName());
                        if (prefixedProperty == null)
                        {
                            throw new ArgumentException(StringDecoder.Decode(-1650834344), item.GetName());
                        }

                        itemNs = TypeNameHelper.GetXmlNamespace(prefixedProperty.GetOwnerType().GetTypeInfo());
                    }

                    if (item.IsAttribute())
                    {
                        xmlWriter.WriteAttributeString(item.GetName(), itemNs, item.GetValue());
                    }
                    else
                    {
                        // A plain name becomes a property element whose name combines the root
                        // element name with the entry name; a dotted name is used unchanged.
                        string name = String.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650833255), rootElementName, item.GetName());
                        if (prefixInNode)
                        {
                            name = item.GetName();
                        }

                        xmlWriter.WriteStartElement(name, itemNs);
                        // WriteRaw inserts the value without escaping, so it must be well-formed
                        // markup on its own.
                        xmlWriter.WriteRaw(item.GetValue());
                        xmlWriter.WriteEndElement();
                    }
                }
                else
                {
                    // Entries without a name are written as raw content of the root; ApplyTo maps
                    // them to the instance's content property.
                    xmlWriter.WriteRaw(item.GetValue());
                }
            }

            xmlWriter.WriteEndElement();
        }

        return XamlResourceLoader.Load(builder.ToString());
    }

    public void ApplyTo(object instance)
    {
        if (instance == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650834259));
        }

        // The type must match exactly, so an instance of a subclass is rejected.
        if (instance.GetType() != this._propertyIndex.GetTypeInfo())
        {
            throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650834266), this._propertyIndex.GetFullName()));
        }

        // The markup is built and parsed once per call, and every entry reads from this single
        // loaded object.
        object loaded = this.BuildMarkup();
        DependencyObject dependencyObject;
        var provider = ConverterResolver.DefaultConverter;
        foreach (var item in this._elements)
        {
            string selector = item.GetName();
            if (selector == null)
            {
                selector = provider.GetContentPropertyName(instance);
            }

            var property = provider.FindProperty(loaded, selector);
            if (property == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650834298), selector));
            }

            dependencyObject = loaded as DependencyObject;
            if (property.GetDependencyProperty() != null && dependencyObject != null)
            {
                var instanceDependencyObject = (DependencyObject)instance;
                // A null value clears the local value on the instance instead of copying one.
                if (item.GetValue() == null)
                {
                    instanceDependencyObject.ClearValue(property.GetDependencyProperty());
                }
                else
                {
                    // The local value is read and then cleared on the loaded object before it is
                    // set on the instance, so the loaded object no longer holds it.
                    var oldValue = dependencyObject.ReadLocalValue(property.GetDependencyProperty());
                    dependencyObject.ClearValue(property.GetDependencyProperty());
                    instanceDependencyObject.SetValue(property.GetDependencyProperty(), oldValue);
                }
            }
            else
            if (property.GetClrProperty() != null)
            {
                // Used when there is no dependency property or the loaded object is not a
                // DependencyObject; for an entry with a null value, this copies whatever the fresh
                // object holds by default.
                var newValue = property.GetClrProperty().GetValue(loaded);
                property.GetClrProperty().SetValue(instance, newValue);
            }
            else
            {
                throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650834203), selector));
            }
        }
    }

    public static void SetPropertyValue(object instance, string selector, string xml, bool isAttribute)
    {
        if (instance == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650833602));
        }

        var applier = new XmlPropertyApplier(instance.GetType());
        applier.AddEntry(selector, xml, isAttribute);
        applier.ApplyTo(instance);
    }
}
