/*
 * Serializes a tree of WinRT dependency objects to XAML-like XML through a wrapped XmlWriter that
 * this object owns and disposes. Subclasses decide how framework elements open and close, how
 * attributes and property elements are written, whether templates and styles are left out, and
 * whether children nest inside their element. WriteObject is the entry point. It opens the
 * element, writes simple properties as attributes, defers the remaining properties to property
 * elements, then recurses into visual children or the content property. A counter raised for each
 * framework element is checked against the options' max depth. Hitting it sets a flag and returns
 * false, and that false stops writing all the way up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

internal abstract class DependencyObjectXmlWriterBase : IDisposable
{
	/// <summary>
	/// Owned by this instance; disposed and set to null by DisposeWriter.
	/// </summary>
	private XmlWriter writer;
	private bool isDisposed;
	/// <summary>
	/// Set once the max depth check fails; callers read it through IsLimitReached after writing to
	/// tell a cut-off tree from a complete one.
	/// </summary>
	private bool limitReached;
	/// <summary>
	/// Raised by WriteObject for each framework element it writes, and compared against the
	/// options' max depth before the next one is written.
	/// </summary>
	private int depth;
	private WriterOptions options;
	/// <summary>
	/// Both arguments are required; the writer passes into this instance's ownership and is
	/// disposed with it.
	/// </summary>
	protected DependencyObjectXmlWriterBase(XmlWriter writer, WriterOptions options)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248525004));
		}
		if (options == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248525015));
		}
		this.writer = writer;
		this.SetOptions(options);
		this.SetLimitReached(false);
	}
	/// <summary>
	/// When false, a framework element is closed before its children are written, so the children
	/// follow it as siblings instead of nesting inside it.
	/// </summary>
	protected abstract bool IsContentInline();
	protected abstract bool ExcludesTemplates();
	protected abstract bool ExcludesStyles();
	/// <summary>
	/// Disposes the writer if Dispose was never called; isDisposed keeps the disposal to a single
	/// run.
	/// </summary>
	~DependencyObjectXmlWriterBase()
	{
		this.DisposeWriter(false);
	}
	protected abstract void WriteElement(FrameworkElement element);
	protected abstract void WriteElementEnd(FrameworkElement element);
	/// <summary>
	/// Returns true only after opening a property element; WriteObjectProperties then closes it.
	/// </summary>
	protected abstract bool WriteComplexProperty(DependencyObject element, ClrProperty property);
	protected abstract void WriteAttribute(ClrProperty property, string value);
	public void Dispose()
	{
		this.DisposeWriter(true);
		GC.SuppressFinalize(this);
	}
	private void DisposeWriter(bool managed)
	{
		// Later calls find isDisposed set and do nothing, so Dispose followed by finalization does
		// not touch the null writer.
		if (!this.isDisposed)
		{
			this.writer.Dispose();
			this.writer = null;
			this.isDisposed = true;
		}
	}
	public bool IsLimitReached()
	{
		return this.limitReached;
	}
	private void SetLimitReached(bool value)
	{
		this.limitReached = value;
	}
	public int GetDepth()
	{
		return this.depth;
	}
	private void SetDepth(int value)
	{
		this.depth = value;
	}
	public WriterOptions GetOptions()
	{
		return this.options;
	}
	private void SetOptions(WriterOptions value)
	{
		this.options = value;
	}
	protected void WriteStartElement(string elementName, string uri)
	{
		this.writer.WriteStartElement(elementName, uri);
	}
	protected void WriteAttributeString(string attributeName, string value)
	{
		// Characters that XML cannot hold are removed first, so odd property text does not make
		// XmlWriter reject the value.
		this.writer.WriteAttributeString(attributeName, DependencyObjectXmlWriterBase.StripInvalidChars(value));
	}
	protected void WriteAttributeWithNamespace(string prefix, string localName, string uri, string value)
	{
		this.writer.WriteAttributeString(prefix, localName, uri, DependencyObjectXmlWriterBase.StripInvalidChars(value));
	}
	protected void WriteEndElement()
	{
		this.writer.WriteEndElement();
	}
	protected void WriteObjectStart(DependencyObject element)
	{
		// EncodeName escapes characters that are illegal in XML names, so any type name still
		// forms a valid element name.
		string valName = XmlConvert.EncodeName(TypeHelper.GetTypeName(TreeEnumerables.GetTypeInfo(element).AsType()));
		this.WriteStartElement(valName, StringTable.Get(1248517565));
		string namePropertyValue = TreeEnumerables.GetName(element);
		// An empty or missing Name adds no attribute; GetName returns null for both.
		if (!string.IsNullOrEmpty(namePropertyValue))
		{
			this.WriteAttributeWithNamespace(StringTable.Get(1248525018), StringTable.Get(1248516648), StringTable.Get(1248524834), namePropertyValue);
		}
	}
	/// <summary>
	/// Framework elements go through the subclass's WriteElement; any other dependency object gets
	/// the generic start from WriteObjectStart.
	/// </summary>
	private void WriteStartFrameworkObject(DependencyObject value)
	{
		FrameworkElement frameworkElement = value as FrameworkElement;
		if (frameworkElement != null)
		{
			this.WriteElement(frameworkElement);
			return;
		}
		this.WriteObjectStart(value);
	}
	private void WriteEndFrameworkObject(DependencyObject value)
	{
		FrameworkElement frameworkElement = value as FrameworkElement;
		if (frameworkElement != null)
		{
			this.WriteElementEnd(frameworkElement);
			return;
		}
		this.WriteEndElement();
	}
	/// <summary>
	/// Returns false once the depth limit is hit anywhere in the subtree. Elements already opened
	/// are still closed on the way out, so the XML stays well formed.
	/// </summary>
	public bool WriteObject(DependencyObject value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(StringTable.Get(1248524829));
		}
		bool result;
		bool isFrameworkElement = value is FrameworkElement;
		if (isFrameworkElement)
		{
			// With the default max of 250, once 250 framework elements have been counted, the next
			// one is written only as a comment and nothing under it is visited.
			if (this.GetDepth() >= this.GetOptions().GetMaxDepth())
			{
				this.WriteCommentFormat(StringTable.Get(1248524896), new object[]
				{
					this.GetOptions().GetMaxDepth()
				});
				this.SetLimitReached(true);
				return false;
			}
			this.SetDepth(this.GetDepth() + 1);
		}
		// Only the first object, written while the writer is still at WriteState.Start, is the
		// document root; it alone carries the namespace declarations.
		bool isFirst = this.writer.WriteState == WriteState.Start;
		this.WriteStartFrameworkObject(value);
		if (isFirst)
		{
			this.WriteAttributeString(StringTable.Get(1248517629), StringTable.Get(1248517565));
			this.WriteAttributeWithNamespace(StringTable.Get(1248517629), StringTable.Get(1248525018), null, StringTable.Get(1248524834));
		}
		result = true;
		ICollection collection = value as ICollection;
		// Collection objects write only their dependency-object items as children; their
		// properties are not written.
		if (collection != null)
		{
			foreach (DependencyObject item in collection.OfType<DependencyObject>())
			{
				result = this.WriteObject(item);
				if (!result)
				{
					break;
				}
			}
			this.WriteEndFrameworkObject(value);
		}
		else
		{
			// Properties come before content because attributes must be written while the start
			// tag is still open.
			result = this.WriteObjectProperties(value);
			bool ended = false;
			if (isFrameworkElement && !this.IsContentInline())
			{
				this.WriteEndFrameworkObject(value);
				ended = true;
			}
			// Content is skipped once properties have hit the depth limit.
			if (result)
			{
				result = this.WriteObjectContent(value);
			}
			// Closes the element here only if the non-inline branch above did not already close
			// it.
			if (!ended)
			{
				this.WriteEndFrameworkObject(value);
			}
		}
		return result;
	}
	/// <summary>
	/// Writes simple values as attributes, collects values that need element syntax into
	/// pendingMembers, and writes those only afterwards, since no attribute may follow a child
	/// element. Returns false only when a deferred single value hits the depth limit.
	/// </summary>
	private bool WriteObjectProperties(DependencyObject element)
	{
		object value;
		// Attached and content properties are left out here. The parent's attached properties are
		// added below, and content is handled by WriteObjectContent. Sorting by name keeps the
		// output order stable.
		IEnumerable<ClrProperty> properties = from property in TreeEnumerables.GetProperties(element, true)
		where !property.IsAttached() && !property.IsContent() && !DependencyObjectXmlWriterBase.ShouldSkipProperty(property)
		orderby property.GetName()
		select property;
		if (element is FrameworkElement)
		{
			DependencyObject parent = VisualTreeHelper.GetParent(element);
			if (parent != null)
			{
				// The parent's attached properties go first, so when names clash, DistinctByKey
				// keeps the attached one and drops the element's own property of that name.
				properties = (from property in TypeHelper.GetAttachedProperties(parent.GetType())
				orderby property.GetName()
				select property).Concat(properties);
			}
		}
		List<DependencyObjectXmlWriterBase.PendingMember> pendingMembers = new List<DependencyObjectXmlWriterBase.PendingMember>();
		properties = DependencyObjectXmlWriterBase.DistinctByKey<ClrProperty, string>(properties, property => property.GetName());
		foreach (ClrProperty property in properties)
		{
			try
			{
				// A property whose getter throws is skipped, and the rest of the object is still
				// written.
				value = property.GetValue(element);
			}
			catch (Exception)
			{
				continue;
			}
			// Framework element values are left out because they already appear as visual
			// children.
			if (value is FrameworkElement)
			{
				continue;
			}
			if (this.ExcludesTemplates() && value is FrameworkTemplate)
			{
				continue;
			}
			if (this.ExcludesStyles() && value is Style)
			{
				continue;
			}
			IList collection = value as IList;
			ResourceDictionary resourceDictionary = value as ResourceDictionary;
			bool isDependencyObject = value is DependencyObject;
			// Non-empty dependency-object collections are deferred to element syntax; empty ones
			// are dropped.
			if (collection != null && isDependencyObject)
			{
				if (collection.Count > 0)
				{
					DependencyObjectXmlWriterBase.PendingMember member = new DependencyObjectXmlWriterBase.PendingMember();
					member.SetProperty(property);
					member.SetCollection(collection);
					member.SetValue(value);
					pendingMembers.Add(member);
				}
			}
			else if (resourceDictionary == null || ((ICollection<KeyValuePair<object, object>>)resourceDictionary).Count != 0)
			{
				// Reached for all other values, including resource dictionaries that hold entries;
				// read-only properties produce no output here.
				if (!property.IsReadOnly())
				{
					if (!this.GetOptions().GetIncludeAll())
					{
						// Unless IncludeAll is set, a MatrixTransform with an identity matrix is
						// omitted; other transform types are kept.
						Transform transform = value as Transform;
						if (transform != null && DependencyObjectXmlWriterBase.IsIdentityTransform(transform))
						{
							continue;
						}
					}
					if (value != null)
					{
						// Writes a value when IncludeAll is set, when the property has no default,
						// or when the value differs from the default. For example, a value equal
						// to its default is omitted.
						if (this.GetOptions().GetIncludeAll() || !property.HasDefaultValue() || !property.GetDefaultValue().Equals(value))
						{
							// Values with no attribute text form are deferred to a property
							// element.
							if (!this.WriteAttributeValue(property, value))
							{
								DependencyObjectXmlWriterBase.PendingMember member = new DependencyObjectXmlWriterBase.PendingMember();
								member.SetProperty(property);
								member.SetValue(value);
								pendingMembers.Add(member);
							}
						}
					}
				}
			}
		}
		foreach (DependencyObjectXmlWriterBase.PendingMember current in pendingMembers)
		{
			// A false return means the subclass skipped the property, and nothing needs closing.
			if (this.WriteComplexProperty(element, current.GetProperty()))
			{
				if (current.GetCollection() != null)
				{
					// The items of collections holding framework elements are skipped here, their
					// property element closed empty, because those elements already appear through
					// the visual tree.
					if (current.GetCollection().OfType<FrameworkElement>().FirstOrDefault<FrameworkElement>() != null)
					{
						this.WriteEndElement();
						continue;
					}
					// For a writable collection property, the items are wrapped in an element
					// named after the collection's type; for a read-only one, they sit directly in
					// the property element.
					if (!current.GetProperty().IsReadOnly())
					{
						this.writer.WriteStartElement(TypeHelper.GetTypeName(current.GetProperty().GetPropertyType().AsType()));
					}
					this.WriteCollectionItems(current.GetCollection());
					if (!current.GetProperty().IsReadOnly())
					{
						this.writer.WriteEndElement();
					}
				}
				else if (!this.WriteItem(current.GetValue(), false))
				{
					return false;
				}
				// Closes the property element opened by WriteComplexProperty.
				this.WriteEndElement();
			}
		}
		return true;
	}
	/// <summary>
	/// Lazily yields the first item for each key in source order and drops later items whose key
	/// has been seen.
	/// </summary>
	private static IEnumerable<TSource> DistinctByKey<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
	{
		HashSet<TKey> keys = new HashSet<TKey>();
		foreach (TSource item in source)
		{
			if (keys.Add(keySelector(item)))
			{
				yield return item;
			}
		}
	}
	/// <summary>
	/// For a framework element, the content is its visual children, or a popup's Child. For any
	/// other object, it is the value of its content property.
	/// </summary>
	private bool WriteObjectContent(DependencyObject element)
	{
		bool result = true;
		if (element is FrameworkElement)
		{
			foreach (DependencyObject child in TreeEnumerables.EnumerateChildren(element))
			{
				if (!this.WriteObject(child))
				{
					result = false;
					break;
				}
			}
		}
		else
		{
			// Only the first property marked as content is written.
			ClrProperty contentProperty = TreeEnumerables.GetProperties(element, true).Where(property => property.IsContent()).FirstOrDefault<ClrProperty>();
			if (contentProperty != null)
			{
				object value = contentProperty.GetValue(element);
				result = this.WriteItem(value, false);
			}
		}
		return result;
	}
	/// <summary>
	/// Stops at the first item that hits the depth limit.
	/// </summary>
	private bool WriteCollectionItems(ICollection collection)
	{
		foreach (object item in collection)
		{
			if (!this.WriteItem(item, true))
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Dependency objects recurse through WriteObject. Other values are written as text when
	/// ValueSerializer can convert them, optionally wrapped in an element named after the value's
	/// type. Null and unconvertible values write nothing, yet still return true.
	/// </summary>
	private bool WriteItem(object value, bool writeElementBrackets)
	{
		if (value != null)
		{
			DependencyObject dependencyObject = value as DependencyObject;
			if (dependencyObject != null)
			{
				return this.WriteObject(dependencyObject);
			}
			string text;
			if (ValueSerializer.TryGetValueString(value, out text))
			{
				if (writeElementBrackets)
				{
					this.WriteStartElement(TypeHelper.GetTypeName(value.GetType()), StringTable.Get(1248517565));
				}
				this.writer.WriteString(DependencyObjectXmlWriterBase.StripInvalidChars(text));
				if (writeElementBrackets)
				{
					this.WriteEndElement();
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Returns false when the value needs element syntax. A SolidColorBrush collapses to its color
	/// text only with Opacity exactly 1 and both transforms null or identity matrices, so a brush
	/// with Opacity 0.5 is deferred.
	/// </summary>
	private bool WriteAttributeValue(ClrProperty property, object value)
	{
		string valueString;
		if (ValueSerializer.TryGetValueString(value, out valueString))
		{
			this.WriteAttribute(property, valueString);
			return true;
		}
		SolidColorBrush solidColorBrush = value as SolidColorBrush;
		if (solidColorBrush != null && solidColorBrush.Opacity == 1.0 && DependencyObjectXmlWriterBase.IsIdentityTransform(solidColorBrush.RelativeTransform) && DependencyObjectXmlWriterBase.IsIdentityTransform(solidColorBrush.Transform) && ValueSerializer.TryGetValueString(solidColorBrush.Color, out valueString))
		{
			this.WriteAttribute(property, valueString);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Skips two named FrameworkElement properties, one named Panel property, and every property of
	/// type TextPointer. The first FrameworkElement name is the same string WriteObjectStart uses
	/// as the name attribute's local name.
	/// </summary>
	private static bool ShouldSkipProperty(ClrProperty property)
	{
		if (property.GetOwnerType().AsType() == typeof(FrameworkElement))
		{
			return property.GetName() == StringTable.Get(1248516648) || property.GetName() == StringTable.Get(1248525227);
		}
		if (property.GetOwnerType().AsType() == typeof(Panel))
		{
			return property.GetName() == StringTable.Get(1248525189);
		}
		return property.GetPropertyType().AsType() == typeof(TextPointer);
	}
	/// <summary>
	/// Null counts as identity. Otherwise only a MatrixTransform with an identity matrix does, so a
	/// ScaleTransform with scale 1 is not treated as one.
	/// </summary>
	private static bool IsIdentityTransform(Transform transform)
	{
		if (transform != null)
		{
			MatrixTransform matrixTransform = transform as MatrixTransform;
			return matrixTransform != null && matrixTransform.Matrix.IsIdentity;
		}
		return true;
	}
	private void WriteCommentFormat(string text, object[] args)
	{
		// Formats with the invariant culture and puts the same string table text on both sides of
		// the message.
		this.writer.WriteComment(StringTable.Get(1248525204) + string.Format(CultureInfo.InvariantCulture, text, args) + StringTable.Get(1248525204));
	}
	/// <summary>
	/// Checks each UTF-16 code unit on its own. Surrogate code units (0xD800 to 0xDFFF) lie outside
	/// the accepted ranges, so characters that need a surrogate pair are removed.
	/// </summary>
	private static string StripInvalidChars(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (DependencyObjectXmlWriterBase.IsValidXmlChar((int)c))
			{
				stringBuilder.Append(c);
			}
		}
		return stringBuilder.ToString();
	}
	private static bool IsValidXmlChar(int ch)
	{
		// Accepts tab, line feed and carriage return, 0x20 to 0xD7FF, 0xE000 to 0xFFFD, and
		// 0x10000 to 0x10FFFF, the ranges of the XML 1.0 Char production.
		return ch == 9 || ch == 10 || ch == 13 || (ch >= 32 && ch <= 55295) || (ch >= 57344 && ch <= 65533) || (ch >= 65536 && ch <= 1114111);
	}
	/// <summary>
	/// Appends a blank line, two fixed lines, the exception's full ToString text and a closing
	/// line; it uses no writer state.
	/// </summary>
	public static void AppendException(StringBuilder builder, Exception exception)
	{
		builder.AppendLine();
		builder.AppendLine(StringTable.Get(1248525212));
		builder.AppendLine(StringTable.Get(1248525287));
		builder.AppendLine(exception.ToString());
		builder.AppendLine(StringTable.Get(1248525256));
	}
	/// <summary>
	/// A deferred property with its value. The collection is set only for non-empty
	/// dependency-object collections; when it is null, the value is written as a single item.
	/// </summary>
	private sealed class PendingMember
	{
		private ClrProperty property;
		private object value;
		private ICollection collection;
		public ClrProperty GetProperty()
		{
			return this.property;
		}
		public void SetProperty(ClrProperty value)
		{
			this.property = value;
		}
		public object GetValue()
		{
			return this.value;
		}
		public void SetValue(object value)
		{
			this.value = value;
		}
		public ICollection GetCollection()
		{
			return this.collection;
		}
		public void SetCollection(ICollection value)
		{
			this.collection = value;
		}
	}
}
