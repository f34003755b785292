using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// Base for converters that show or accept a value of T as text, including by the name of a type's
/// static member.
/// </summary>
internal abstract class ReflectionAccessor<T> : ConverterBase
{
  public virtual string[] GetEnumNames() { return null; }
  public virtual bool HasEnumNames { get { return false; } }
  public virtual bool IsExtensible { get { return true; } }
  public virtual bool CanRead { get { return true; } }
  public virtual T ParseValue(string o) { throw new NotSupportedException(); }
  public virtual string FormatValue(T o) { throw new NotSupportedException(); }
  public bool TryFormat(object o, out string @as) { @as = null; if (o is T) { @as = FormatValue((T)o); return true; } return false; }
  /// <summary>
  /// A null string yields false with default(T); any other string goes to ParseValue, which throws
  /// NotSupportedException unless overridden.
  /// </summary>
  public bool TryParse(string o, out object @as) { @as = default(T); if (o != null) { @as = ParseValue(o); return true; } return false; }
  /// <summary>
  /// Whether the type offers a fixed set of values to pick from.
  /// </summary>
  public virtual bool HasStandardValues { get { return HasEnumNames; } }
  /// <summary>
  /// Name and value pairs that describe a value, such as a binding's settings.
  /// </summary>
  public virtual System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> GetParameters(T o) { return Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, string>>(); }
  public bool IsValid() { return CanRead; }
  public bool CanConvert() { return IsExtensible; }
  public bool TryConvertToString(object value, out string text) { return TryFormat(value, out text); }
  public bool TryConvertFromString(string text, out object value) { return TryParse(text, out value); }

  protected string[] GetStaticPropertyNames(Type o, bool @as)
  {
  // Only public static getters qualify, and when T is object every type matches; with the flag set
  // one extra name from StringTable is appended.
  var by = o.GetProperties().Select(p => new { p = p, m = p.GetGetMethod() }).Where(x => x.m != null && x.m.IsStatic && (x.p.PropertyType == typeof(T) || typeof(T) == typeof(object))).Select(x => x.p.Name).ToArray();
  if (@as) { Array.Resize(ref by, by.Length + 1); by[by.Length - 1] = StringTable.Get(342505622); }
  return by;
  }

  protected string FindPropertyName(Type o, T @as)
  {
  // The first public static property whose value equals the given one.
  return o.GetProperties().Where(p => p.GetGetMethod() != null && p.GetGetMethod().IsStatic && Equals(p.GetValue(null, null), @as)).Select(p => p.Name).FirstOrDefault();
  }

  protected string[] GetStaticFieldNames(Type o, bool @as)
  {
  var by = o.GetFields().Where(f => f.IsStatic && (f.FieldType == typeof(T) || typeof(T) == typeof(object))).Select(f => f.Name).ToArray();
  if (@as) { Array.Resize(ref by, by.Length + 1); by[by.Length - 1] = StringTable.Get(342505622); }
  return by;
  }

  protected string FindFieldName(Type o, T @as)
  {
  return o.GetFields().Where(f => f.IsStatic && Equals(f.GetValue(null), @as)).Select(f => f.Name).FirstOrDefault();
  }

  protected T GetStaticPropertyValue(Type o, string @as)
  {
  var by = o.GetProperty(@as);
  if (by != null)
  {
  // A missing property or type mismatch returns default(T), not an error.
  if (by.PropertyType == typeof(T) || typeof(T) == typeof(object))
  {
  return (T)by.GetValue(null, null);
  }
  }
  return (T)default(T);
  }

  protected T GetStaticFieldValue(Type o, string @as)
  {
  var by = o.GetField(@as);
  if (by != null)
  {
  if (by.FieldType == typeof(T) || typeof(T) == typeof(object))
  {
  return (T)by.GetValue(null);
  }
  }
  return (T)default(T);
  }
}
