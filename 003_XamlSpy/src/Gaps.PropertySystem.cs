// TEMPORARY compile shells: each type here is still to be written for real, then its line removed from this file.
using System;
using System.Collections.Generic;
using FirstFloor.XamlSpy;
using Windows.UI.Xaml;

class ValueConverter<T> { public virtual T ConvertFrom(string value) { throw new NotImplementedException(); } public virtual string ConvertTo(T value) { throw new NotImplementedException(); } }
abstract class NumberConverter<T> : ValueConverter<T> { protected NumberConverter(bool b) { } protected abstract T ParseInvariant(string value, int index); protected abstract T ParseWithFormat(string value, System.Globalization.NumberFormatInfo format); protected abstract string FormatWithFormat(T value, System.Globalization.NumberFormatInfo format); }
class ValueConverterBase<T, E> : ValueConverter<T> { protected ValueConverterBase(NumberListParser p) { } protected E[] ConvertFromInvariantStringHelper(string value, int? count) { throw new NotImplementedException(); } protected string ConvertToInvariantStringSerializerHelper(E[] values) { throw new NotImplementedException(); } }
sealed class ClrProperty { }
abstract class PropertyBase { public virtual string GetDefaultPropertyName(object target) { throw new NotImplementedException(); } public abstract object GetValue(object target, string name); public virtual void SetValue(object target, string name, string value) { throw new NotImplementedException(); } public virtual void ClearValue(object target, string name) { throw new NotImplementedException(); } }
sealed class PropertyValueSource2 : PropertyBase { public override object GetValue(object target, string name) { throw new NotImplementedException(); } }
sealed partial class ResourceDictionaryValues { public override object GetValue(object target, string name) { throw new NotImplementedException(); } }
class PropertyEntry { }
class Settings { }
