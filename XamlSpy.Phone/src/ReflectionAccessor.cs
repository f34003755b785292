using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Base for converters that map values of T to and from text; subclasses override ParseValue and
/// FormatValue, whose defaults throw NotSupportedException.
/// </summary>
internal abstract class ReflectionAccessor<T> : ConverterBase
{
  public virtual string[] GetEnumNames() { return null; }
  public virtual bool HasEnumNames { get { return false; } }
  public virtual bool IsExtensible { get { return true; } }
  public virtual bool CanRead { get { return true; } }
  public virtual T ParseValue(string text) { throw new NotSupportedException(); }
  public virtual string FormatValue(T value) { throw new NotSupportedException(); }
  /// <summary>
  /// Returns false with text null when value is not a T, a null value included; otherwise the
  /// subclass's FormatValue supplies the text.
  /// </summary>
  public bool TryFormat(object value, out string text) { text = null; if (value is T) { text = FormatValue((T)value); return true; } return false; }
  /// <summary>
  /// A null text returns false with value left at default(T); any other text goes to ParseValue,
  /// and its exceptions reach the caller.
  /// </summary>
  public bool TryParse(string text, out object value) { value = default(T); if (text != null) { value = ParseValue(text); return true; } return false; }
  /// <summary>
  /// Whether the type offers a fixed set of values to pick from.
  /// </summary>
  public virtual bool HasStandardValues { get { return HasEnumNames; } }
  /// <summary>
  /// Name and value pairs that describe a value, such as a binding's settings.
  /// </summary>
  public virtual System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> GetParameters(T value) { return Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, string>>(); }
  public bool IsValid() { return CanRead; }
  public bool CanConvert() { return IsExtensible; }
  public bool TryConvertToString(object value, out string text) { return TryFormat(value, out text); }
  public bool TryConvertFromString(string text, out object value) { return TryParse(text, out value); }

  protected string[] GetStaticPropertyNames(Type type, bool includeNull)
  {
  // Keeps public properties with a public static getter whose type is exactly T, so with T as
  // Brush a property typed SolidColorBrush is left out; T of object admits every type.
  var names = type.GetProperties().Select(p => new { p = p, m = p.GetGetMethod() }).Where(x => x.m != null && x.m.IsStatic && (x.p.PropertyType == typeof(T) || typeof(T) == typeof(object))).Select(x => x.p.Name).ToArray();
  // With includeNull the array grows by one and a StringTable entry goes last, so three names
  // become four.
  if (includeNull) { Array.Resize(ref names, names.Length + 1); names[names.Length - 1] = StringTable.Get(342505622); }
  return names;
  }

  /// <summary>
  /// Unlike GetStaticPropertyNames this applies no type filter and reads every static property,
  /// yielding null when none matches.
  /// </summary>
  protected string FindPropertyName(Type type, T value)
  {
  // The first public static property whose value equals the given one.
  return type.GetProperties().Where(p => p.GetGetMethod() != null && p.GetGetMethod().IsStatic && Equals(p.GetValue(null, null), value)).Select(p => p.Name).FirstOrDefault();
  }

  protected string[] GetStaticFieldNames(Type type, bool includeNull)
  {
  var names = type.GetFields().Where(f => f.IsStatic && (f.FieldType == typeof(T) || typeof(T) == typeof(object))).Select(f => f.Name).ToArray();
  if (includeNull) { Array.Resize(ref names, names.Length + 1); names[names.Length - 1] = StringTable.Get(342505622); }
  return names;
  }

  protected string FindFieldName(Type type, T value)
  {
  // Same search over public static fields, giving null when no field's value equals the given one.
  return type.GetFields().Where(f => f.IsStatic && Equals(f.GetValue(null), value)).Select(f => f.Name).FirstOrDefault();
  }

  protected T GetStaticPropertyValue(Type type, string name)
  {
  var property = type.GetProperty(name);
  if (property != null)
  {
  // A missing name or a property whose type is not exactly T gives default(T) rather than an
  // error.
  if (property.PropertyType == typeof(T) || typeof(T) == typeof(object))
  {
  return (T)property.GetValue(null, null);
  }
  }
  return default(T);
  }

  protected T GetStaticFieldValue(Type type, string name)
  {
  var field = type.GetField(name);
  if (field != null)
  {
  // Same rule as GetStaticPropertyValue, applied to public fields.
  if (field.FieldType == typeof(T) || typeof(T) == typeof(object))
  {
  return (T)field.GetValue(null);
  }
  }
  return default(T);
  }
}
