/*
 * Turns a dependency object tree into an indented XML string. SerializeWithOptions rejects null,
 * builds a writer over a StringBuilder through CreateWriter, lets the base class walk the object
 * with WriteObject, and reads the builder after the writer is disposed. The overrides steer that
 * walk: elements open with WriteObjectStart and close with WriteEndElement, simple properties
 * become attributes named after the property, and complex properties open an element named from
 * the element's type name and the property name.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Windows.UI.Xaml;

/// <summary>
/// Writer variant that keeps content inline, leaves out templates and styles, and names property
/// elements from the owner type and the property name.
/// </summary>
internal sealed class DependencyObjectXmlWriter : DependencyObjectXmlWriterBase
{
	private DependencyObjectXmlWriter(XmlWriter writer, WriterOptions options) : base(writer, options)
	{
	}
	protected override bool IsContentInline()
	{
		return true;
	}
	protected override bool ExcludesTemplates()
	{
		return true;
	}
	protected override bool ExcludesStyles()
	{
		return true;
	}
	protected override void WriteElement(FrameworkElement element)
	{
		base.WriteObjectStart(element);
	}
	protected override void WriteElementEnd(FrameworkElement element)
	{
		this.WriteEndElement();
	}
	protected override bool WriteComplexProperty(DependencyObject element, ClrProperty property)
	{
		XamlTypeInfo definition = TreeEnumerables.GetTypeInfo(element);
		// The element name comes from formatting the element's type name and the property name;
		// the second argument is a fixed string from the string table.
		base.WriteStartElement(string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248514304), new object[]
		{
			TypeHelper.GetTypeName(definition.AsType()),
			property.GetName()
		}), StringTable.Get(1248517565));
		return true;
	}
	protected override void WriteAttribute(ClrProperty property, string value)
	{
		this.WriteAttributeString(property.GetName(), value);
	}
	public static string Serialize(DependencyObject element)
	{
		// Uses a fresh default WriterOptions, so callers without options get the same output as
		// passing new WriterOptions().
		return DependencyObjectXmlWriter.SerializeWithOptions(element, new WriterOptions());
	}
	public static string SerializeWithOptions(DependencyObject element, WriterOptions options)
	{
		if (element == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248525049));
		}
		StringBuilder stringBuilder = new StringBuilder();
		// The builder is read only after the using block ends, once the writer has been disposed.
		using (DependencyObjectXmlWriter xmlWriter = DependencyObjectXmlWriter.CreateWriter(stringBuilder, false, options))
		{
			xmlWriter.WriteObject(element);
		}
		return stringBuilder.ToString();
	}
	/// <summary>
	/// Fragment conformance lets output have several top-level nodes or a leading depth comment
	/// without failing.
	/// </summary>
	public static DependencyObjectXmlWriter CreateWriter(StringBuilder builder, bool newLineOnAttributes, WriterOptions options)
	{
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.Indent = true;
		// SerializeWithOptions passes false here, so its attributes stay on the element's line.
		xmlWriterSettings.NewLineOnAttributes = newLineOnAttributes;
		xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
		return new DependencyObjectXmlWriter(XmlWriter.Create(builder, xmlWriterSettings), options);
	}
}
