/*
 * Builds a throwaway instance of one type from XAML markup and copies selected property values
 * from it onto an existing object of exactly that type. Entries are collected first through
 * AddEntry or AppendEntry. ApplyTo then calls BuildMarkup, which writes the entries as attributes,
 * property elements or raw content and loads the result through XamlLoader. Each entry's property
 * is then looked up on the loaded object and its value moved or copied to the target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Windows.UI.Xaml;

internal sealed class PropertyBinder
{
    private readonly XamlTypeInfo targetType;

    /// <summary>
    /// Kept in insertion order; markup and property assignment both follow this order.
    /// </summary>
    private readonly List<PropertyEntry> _members = new List<PropertyEntry>();

    public PropertyBinder(Type type)
    {
        if (type == null)
        {
            throw new ArgumentNullException(StringTable.Get(1248517203));
        }

        this.targetType = XamlTypeInfo.FromType(type);
    }

    public void AddEntry(string propertyName, string propertyValue, bool usingAttribute)
    {
        var entry = new PropertyEntry();
        entry.SetName(propertyName);
        entry.SetValue(propertyValue);
        entry.SetIsAttribute(usingAttribute);

        this.AppendEntry(entry);
    }

    public void AppendEntry(PropertyEntry entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(StringTable.Get(1248517542));
        }

        _members.Add(entry);
    }

    /// <summary>
    /// Entry values are written raw, so each must be well-formed markup or attribute text.
    /// </summary>
    public object BuildMarkup()
    {
        var markupBuilder = new StringBuilder();
        var settings = new XmlWriterSettings { NamespaceHandling = NamespaceHandling.OmitDuplicates, OmitXmlDeclaration = true };
        using (var xmlWriter = XmlWriter.Create(markupBuilder, settings))
        {
            var elementName = targetType.AsType().Name;
            var elementNamespace = XmlNameResolver.GetXmlNamespace(targetType.AsType());

            // The prefix is dropped when the type lives in one particular namespace. When a prefix
            // is kept, one more attribute carrying that namespace string is written.
            var prefix = StringTable.Get(1248517545);
            if (elementNamespace == StringTable.Get(1248517565))
            {
                prefix = null;
            }

            xmlWriter.WriteStartElement(prefix, elementName, elementNamespace);

            if (prefix != null)
            {
                xmlWriter.WriteAttributeString(
                    StringTable.Get(1248517629),
                    StringTable.Get(1248517565));
            }

            foreach (var element in _members)
            {
                // Null-valued entries are left out of the markup, yet ApplyTo still looks them up
                // and clears their dependency property on the target.
                if (element.GetValue() == null)
                {
                    continue;
                }

                // A nameless entry is written as raw element content, filling the default
                // property.
                if (element.GetName() == null)
                {
                    xmlWriter.WriteRaw(element.GetValue());
                    continue;
                }

                // Dotted names must match an attached property exactly by name, or the build
                // throws. The owner type supplies the namespace.
                var isQualified = !(element.GetName().IndexOf('.') == -1);
                var propertyNamespace = (string)null;
                if (isQualified)
                {
                    var property = ProviderSelector.objectProvider.GetAllAttachedProperties()
                                                  .FirstOrDefault(candidate => candidate.GetName() == element.GetName());
                    if (property == null)
                    {
                        throw new ArgumentException(StringTable.Get(1248517569), element.GetName());
                    }

                    propertyNamespace = XmlNameResolver.GetXmlNamespace(property.GetOwnerType().AsType());
                }

                if (element.IsAttribute())
                {
                    xmlWriter.WriteAttributeString(element.GetName(), propertyNamespace, element.GetValue());
                    continue;
                }

                // Unqualified property elements get a name formatted from the type name and
                // property name; qualified ones keep their dotted name.
                var propertyElementName = string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248514304), elementName, element.GetName());
                if (isQualified)
                {
                    propertyElementName = element.GetName();
                }

                xmlWriter.WriteStartElement(propertyElementName, propertyNamespace);
                xmlWriter.WriteRaw(element.GetValue());
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        return XamlLoader.LoadXaml(markupBuilder.ToString());
    }

    public void ApplyTo(object xamlObject)
    {
        if (xamlObject == null)
        {
            throw new ArgumentNullException(StringTable.Get(1248517428));
        }

        // An exact type match is required, so a subclass instance is rejected.
        if (xamlObject.GetType() != targetType.AsType())
        {
            throw new ArgumentException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    StringTable.Get(1248517439),
                    this.targetType.GetFullName()));
        }

        var createdContent = BuildMarkup();
        var propertyProvider = ProviderSelector.objectProvider;

        foreach (var propertySetter in _members)
        {
            var propertyName = propertySetter.GetName();
            if (propertyName == null)
            {
                // Nameless entries resolve to the target object's default property.
                propertyName = propertyProvider.GetDefaultPropertyName(xamlObject);
            }

            var targetElement = propertyProvider.FindProperty(createdContent, propertyName);
            if (targetElement == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248517407),
                        propertyName));
            }

            var dependencyCreatedContent = createdContent as DependencyObject;
            if (targetElement.GetDependencyProperty() != null && dependencyCreatedContent != null)
            {
                // The cast holds because the built object and the target share the exact type.
                var dependencyXamlObject = (DependencyObject)xamlObject;
                if (propertySetter.GetValue() == null)
                {
                    dependencyXamlObject.ClearValue(targetElement.GetDependencyProperty());
                }
                else
                {
                    // The value is cleared from the built object before it is set on the target,
                    // so the built object no longer holds it. An exception partway leaves earlier
                    // entries applied.
                    var visualValue = dependencyCreatedContent.ReadLocalValue(targetElement.GetDependencyProperty());
                    dependencyCreatedContent.ClearValue(targetElement.GetDependencyProperty());
                    dependencyXamlObject.SetValue(targetElement.GetDependencyProperty(), visualValue);
                }
            }
            else if (targetElement.GetClrProperty() != null)
            {
                var propertyValue = targetElement.GetClrProperty().GetValue(createdContent);
                targetElement.GetClrProperty().SetValue(xamlObject, propertyValue);
            }
            else
            {
                throw new InvalidOperationException(
                    string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248517500), propertyName));
            }
        }
    }

    /// <summary>
    /// One-entry shortcut: binds to the object's runtime type, so the type check in ApplyTo always
    /// passes.
    /// </summary>
    public static void SetProperty(
        object xamlObject, string propertyName, string propertyValue, bool usingAttribute)
    {
        if (xamlObject == null)
        {
            throw new ArgumentNullException(StringTable.Get(1248517799));
        }

        var binder = new PropertyBinder(xamlObject.GetType());
        binder.AddEntry(propertyName, propertyValue, usingAttribute);
        binder.ApplyTo(xamlObject);
    }
}
