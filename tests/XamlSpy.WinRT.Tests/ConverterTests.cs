// The WinRT client's converters, the converter registry and the property system's text rules.
// Only value types and reflection are used: nothing here creates a WinRT object.
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.XamlSpy;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Xunit;

/// <summary>
/// Each test builds a converter directly or fetches one through ConverterRegistry, then checks both
/// directions: ConvertFrom turns text into a value and ConvertTo turns a value into text.
/// </summary>
public class ConverterTests
{
    [Fact]
    public void SingleReadsDecimalNumbersAndHexAndWritesNineDigits()
    {
        var converter = new SingleConverter();
        // Spaces around the number are accepted, so " 2 " reads as 2.
        Assert.Equal(2f, converter.ConvertFrom(" 2 "));
        Assert.Equal(10f, converter.ConvertFrom("#10"));
        Assert.Equal(1.5f, converter.ConvertFrom("1.5"));
        Assert.Equal(-2500f, converter.ConvertFrom("-2.5e3"));
        // "1,5" is rejected with FormatException rather than read as one and a half, so a comma
        // never serves as the decimal separator.
        Assert.Throws<FormatException>(() => converter.ConvertFrom("1,5"));
        // 0.1f has no exact binary form, so writing nine significant digits gives 0.100000001,
        // which is enough digits to read back the same float.
        Assert.Equal("0.100000001", converter.ConvertTo(0.1f));
    }

    [Fact]
    public void DecimalReadsFloatStyleButNoHex()
    {
        var converter = new DecimalConverter();
        // Decimal text may use an exponent: "1.5e1" reads as 15.
        Assert.Equal(15m, converter.ConvertFrom("1.5e1"));
        Assert.Throws<FormatException>(() => converter.ConvertFrom("#10"));
    }

    [Fact]
    public void DoubleReadsInvariantNumbersWithoutGroupSeparators()
    {
        // NumberListParser is the converter for double, and the registry test below also resolves
        // double? to it.
        var converter = new NumberListParser();
        Assert.Equal(-1500d, converter.ConvertFrom("-1.5e3"));
        // "1,000" throws, so group separators are not accepted.
        Assert.Throws<FormatException>(() => converter.ConvertFrom("1,000"));
        // A double writes as "0.1", while a float with the same value writes with nine digits.
        Assert.Equal("0.1", converter.ConvertTo(0.1));
    }

    [Fact]
    public void NumberListsNeedTheirCountAndRoundTrip()
    {
        var point = new PointConverter();
        // A point needs exactly two numbers. A comma with a space between them is accepted, and a
        // single number throws.
        Assert.Equal(new Point(3, 4), point.ConvertFrom("3, 4"));
        Assert.Throws<FormatException>(() => point.ConvertFrom("3"));
        // Points are written with a comma and no space, so the text reads back through
        // ConvertFrom.
        Assert.Equal("1.5,-2", point.ConvertTo(new Point(1.5, -2)));

        var rect = new RectConverter();
        Assert.Equal(new Rect(1, 2, 3, 4), rect.ConvertFrom("1 2 3 4"));
        // A lone "0" reads as Rect.Empty, and Rect.Empty writes as "0". Size uses the same "0"
        // form for Size.Empty.
        Assert.True(rect.ConvertFrom("0").IsEmpty);
        Assert.Equal("0", rect.ConvertTo(Rect.Empty));

        var size = new SizeConverter();
        Assert.Equal(new Size(5, 6), size.ConvertFrom(size.ConvertTo(new Size(5, 6))));
        Assert.Equal("0", size.ConvertTo(Size.Empty));
    }

    [Fact]
    public void ThicknessTakesOneTwoOrFourValues()
    {
        var converter = new ThicknessConverter();
        Assert.Equal(new Thickness(7, 7, 7, 7), converter.ConvertFrom("7"));
        // Two values mean left/right then top/bottom: "4,8" gives Left 4, Top 8, Right 4, Bottom
        // 8.
        Assert.Equal(new Thickness(4, 8, 4, 8), converter.ConvertFrom("4,8"));
        Assert.Equal(new Thickness(1, 2, 3, 4), converter.ConvertFrom("1,2,3,4"));
        // Null text gives the default all-zero Thickness. Three values throw ArgumentException
        // rather than FormatException.
        Assert.Equal(new Thickness(), converter.ConvertFrom(null));
        Assert.Throws<ArgumentException>(() => converter.ConvertFrom("1,2,3"));
        Assert.Equal("1,2,3,4", converter.ConvertTo(new Thickness(1, 2, 3, 4)));
    }

    [Fact]
    public void TimeSpanAndDurationParse()
    {
        Assert.Equal(TimeSpan.FromSeconds(1.5), new TimeSpanConverter().ConvertFrom("0:0:1.5"));
        var duration = new DurationConverter();
        // The keyword is matched without regard to case, so "forever" gives Duration.Forever, and
        // "Automatic" writes back unchanged.
        Assert.Equal(Duration.Forever, duration.ConvertFrom("forever"));
        Assert.Equal("Automatic", duration.ConvertTo(duration.ConvertFrom("Automatic")));
        var timed = duration.ConvertFrom("0:0:2");
        Assert.True(timed.HasTimeSpan);
        Assert.Equal(TimeSpan.FromSeconds(2), timed.TimeSpan);
    }

    [Fact]
    public void DateTimeUsesTheInvariantCulture()
    {
        var converter = new DateTimeConverter();
        var value = new DateTime(2020, 12, 31, 10, 0, 0);
        // The invariant culture puts the month first and uses a 24-hour clock with seconds and no
        // AM/PM marker.
        Assert.Equal("12/31/2020 10:00:00", converter.ConvertTo(value));
        Assert.Equal(value, converter.ConvertFrom("12/31/2020 10:00:00"));
    }

    [Fact]
    public void RegistryFindsConvertersByTypeAndMakesEnumConverters()
    {
        IStandardValuesProvider converter;
        // Lookup is by type. A nullable type resolves to the converter of its underlying type, and
        // a type with no converter, such as Uri, returns false.
        Assert.True(ConverterRegistry.TryGetConverter(typeof(Thickness), out converter));
        Assert.IsType<ThicknessConverter>(converter);
        Assert.True(ConverterRegistry.TryGetConverter(typeof(double?), out converter));
        Assert.IsType<NumberListParser>(converter);
        Assert.False(ConverterRegistry.TryGetConverter(typeof(Uri), out converter));

        // Enums get a converter on request. Its standard values are the enum's names in
        // declaration order, they are exclusive, and parsing ignores case, so "collapsed" gives
        // Collapsed.
        Assert.True(ConverterRegistry.TryGetConverter(typeof(Visibility), out converter));
        Assert.Equal(new[] { "Visible", "Collapsed" }, converter.GetStandardValues());
        Assert.True(converter.IsStandardValuesExclusive());
        Assert.Equal(Visibility.Collapsed, converter.ConvertFromString("collapsed"));
    }

    [Fact]
    public void ValueStringsComeFromTheRegisteredConverter()
    {
        string text;
        // Null and a plain object both return false, because no converter is registered for them.
        Assert.False(ValueSerializer.TryGetValueString(null, out text));
        Assert.False(ValueSerializer.TryGetValueString(new object(), out text));
        Assert.True(ValueSerializer.TryGetValueString((sbyte)-5, out text));
        Assert.Equal("-5", text);
        Assert.True(ValueSerializer.TryGetValueString(true, out text));
        Assert.Equal("True", text);
        Assert.True(ValueSerializer.TryGetValueString(HorizontalAlignment.Left, out text));
        Assert.Equal("Left", text);
        // A color is written as #AARRGGBB with two hex digits per channel, so FromArgb(1, 2, 3, 4)
        // gives "#01020304".
        Assert.True(ValueSerializer.TryGetValueString(Color.FromArgb(1, 2, 3, 4), out text));
        Assert.Equal("#01020304", text);
    }

    [Fact]
    public void ParseValueFollowsThePropertyType()
    {
        // For a nullable type, empty text gives null and other text is converted, so "42" gives a
        // boxed 42.
        Assert.Null(PropertyBase.ParseValue(XamlTypeInfo.FromType(typeof(int?)), ""));
        Assert.Equal(42, PropertyBase.ParseValue(XamlTypeInfo.FromType(typeof(int?)), "42"));
        Assert.Null(PropertyBase.ParseValue(XamlTypeInfo.FromType(typeof(int)), StringTable.Get(1248514551)));
        // An object-typed property takes the text as it is. A type with no converter, such as Uri,
        // throws ArgumentException.
        Assert.Equal("x", PropertyBase.ParseValue(XamlTypeInfo.FromType(typeof(object)), "x"));
        Assert.Throws<ArgumentException>(() => PropertyBase.ParseValue(XamlTypeInfo.FromType(typeof(Uri)), "http://a/"));
    }

    [Fact]
    public void TypeIdsResolveAndDescribeTheType()
    {
        var source = XamlTypeInfo.FromType(typeof(List<Thickness>));
        // A type id maps back to the very same XamlTypeInfo instance. Id 0 resolves to no type and
        // throws.
        Assert.Same(source, XamlTypeInfo.FromTypeId(source.GetTypeId()));
        Assert.Throws<ArgumentException>(() => XamlTypeInfo.FromTypeId(0));
        var info = source.ToTypeDefinitionInfo();
        // TypeName uses the short generic form, while the member type is listed by its full
        // namespace name.
        Assert.Equal("List<Thickness>", info.TypeName);
        Assert.Equal(CollectionType.EditableCollection, info.CollectionType);
        Assert.Equal(new[] { "Windows.UI.Xaml.Thickness" }, info.CollectionMemberValues);
        Assert.Equal(new[] { "Visible", "Collapsed" }, XamlTypeInfo.FromType(typeof(Visibility)).ToTypeDefinitionInfo().StandardValues);
    }

    [Fact]
    public void CollectionValuesListCreatableSubclasses()
    {
        ValueList list;
        // Int has no value list. For Brush the list names SolidColorBrush but leaves out Brush
        // itself.
        Assert.False(ValueSerializer.TryGetValueList(typeof(int), out list));
        Assert.True(ValueSerializer.TryGetValueList(typeof(Windows.UI.Xaml.Media.Brush), out list));
        Assert.Contains("SolidColorBrush", list.GetValues());
        Assert.DoesNotContain("Brush", list.GetValues());
    }

    [Fact]
    public void CollectionItemsAreMembersNamedByTheirIndex()
    {
        var list = new List<string> { "a", "b" };
        var provider = ProviderSelector.SelectProvider(list);
        // Collection items appear as members named "[index]", and removing "[0]" removes that item
        // from the underlying list.
        Assert.Equal(new[] { "[0]", "[1]" }, provider.GetPropertyValues(new ObjectIdentifier(), list, false).Select(v => v.PropertyName));
        provider.RemoveMember(list, "[0]");
        Assert.Equal(new[] { "b" }, list);
    }
}
