/*
 * Unit tests for the text formats the client and host read and write. They cover Dimension
 * expressions evaluated against a size, the pipe-separated ClientRecord and the AppHost command
 * line, the ConverterLookup converters and DecimalSerializer, and the ReflectionAccessor lookup of
 * the static member that holds a value.
 */
using System;
using System.Globalization;
using FirstFloor.XamlSpy;
using Xunit;

public class ParsingTests {
    [Theory]
    [InlineData("40", 40)]
    [InlineData("0.5*-10", 90)]
    [InlineData("10+1*", 210)]
    [InlineData("-5", -5)]
    public void DimensionsEvaluateAgainstTheSize(string text, double expected) {
        // A star term is a fraction of the size and a plain number is a fixed length. Against 200,
        // "0.5*-10" gives 0.5*200-10 = 90, and "10+1*" gives 10+200 = 210.
        Assert.Equal(expected, Dimension.Parse(text).Evaluate(200));
    }

    [Fact]
    public void DimensionsRejectWhatIsNoLength() {
        Assert.Throws<ArgumentException>(() => Dimension.Parse("ten"));
        // Text that is not a length gives ArgumentException, while null gives the more specific
        // ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => Dimension.Parse(null));
    }

    [Fact]
    public void SettingsStringsAndCommandLinesGiveTheEndPoint() {
        ClientRecord record;
        // The record is address|port|password|flag and round-trips through ToString. A non-numeric
        // port ("a|b|c|Yes") and a missing fourth field ("a|1|c") both fail.
        Assert.True(ClientRecord.TryParse("10.0.0.1|4531|pw|Yes", out record));
        Assert.Equal("10.0.0.1|4531|pw|Yes", record.ToString());
        Assert.False(ClientRecord.TryParse("a|b|c|Yes", out record));
        Assert.False(ClientRecord.TryParse("a|1|c", out record));

        // The record follows the "-x" switch and the local path comes after it. A command line
        // with only the executable name gives null.
        var host = AppHost.Parse(new[] { "app.exe", "-x", "localhost|4530|pw|Yes", @"C:\src\App" });
        Assert.Equal("localhost", host.GetAddress());
        Assert.Equal(4530, host.GetPort());
        Assert.Equal("pw", host.GetPassword());
        Assert.Equal(@"C:\src\App", host.GetLocalFilePath());
        Assert.Null(AppHost.Parse(new[] { "app.exe" }));
    }

    [Fact]
    public void ConvertersReadAndWriteInvariantText() {
        ConverterBase converter;
        object value;
        string text;

        Assert.True(ConverterLookup.Convert(typeof(DateTime?), out converter));
        Assert.True(converter.TryConvertFromString("2024-02-29 13:45:00", out value));
        Assert.True(converter.TryConvertToString(value, out text));
        // The date is written as text and read back with the invariant culture to the same value.
        Assert.Equal(new DateTime(2024, 2, 29, 13, 45, 0), DateTime.Parse(text, CultureInfo.InvariantCulture));

        Assert.True(ConverterLookup.Convert(typeof(PathCollisionOption), out converter));
        // Enum names are matched regardless of case.
        Assert.True(converter.TryConvertFromString("openifexists", out value));
        Assert.Equal(PathCollisionOption.OpenIfExists, value);

        Assert.True(ConverterLookup.Convert(typeof(short), out converter));
        // Surrounding spaces are trimmed and the hex digits are taken as a bit pattern, so 0xFFFF
        // becomes (short)-1.
        Assert.True(converter.TryConvertFromString(" 0xFFFF ", out value));
        Assert.Equal((short)-1, value);
        Assert.True(converter.TryConvertFromString("-12", out value));
        Assert.Equal((short)-12, value);
        // DecimalSerializer accepts exponent notation, so "1e3" is 1000, but rejects hex.
        Assert.Equal(1000m, new DecimalSerializer().ParseValue("1e3"));
        Assert.Throws<FormatException>(() => new DecimalSerializer().ParseValue("0x10"));

        Assert.True(ConverterLookup.Convert(1.5, out text));
        Assert.Equal("1.5", text);
        Assert.False(ConverterLookup.Convert(new object(), out text));
        Assert.False(ConverterLookup.Convert(null, out text));
        // The short converter refuses to write a double.
        Assert.False(converter.TryConvertToString(1.5, out text));
    }

    [Fact]
    public void ConvertersNameTheStaticMemberHoldingAValue() {
        var names = new StaticNames();
        Assert.Equal("Ordinal", names.Property(typeof(StringComparer), StringComparer.Ordinal));
        Assert.Equal("MaxValue", names.Field(typeof(TimeSpan), TimeSpan.MaxValue));
    }

    /// <summary>
    /// Exposes ReflectionAccessor's FindPropertyName and FindFieldName, which return the name of
    /// the static member on a type that holds the given value.
    /// </summary>
    private sealed class StaticNames : ReflectionAccessor<object> {
        public string Property(Type type, object value) { return FindPropertyName(type, value); }
        public string Field(Type type, object value) { return FindFieldName(type, value); }
    }
}
