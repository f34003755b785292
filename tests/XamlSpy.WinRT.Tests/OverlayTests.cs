/*
 * These tests cover the overlays' text parsing. LengthExpression.Parse reads a sum of signed
 * terms, where a percent term is taken of the size passed to Evaluate. AttributeReader reads typed
 * values from the attributes of an XmlReader that the Element helper has positioned on an element,
 * and it returns null for attributes that are absent. SourceLocation.TryParse splits "file(line)"
 * text into the file name and line number, and leaves the location null when the text does not
 * match.
 */
using System;
using System.IO;
using System.Xml;
using Windows.UI.Xaml.Media;
using Xunit;

// The overlays' plain logic: guide lengths, the guides markup attributes and source locations.
public class OverlayTests
{
    /// <summary>
    /// A percent term scales the size: "100%-10" with size 200 is 200 - 10 = 190, and "10+20-5"
    /// ignores the size and gives 25.
    /// </summary>
    [Theory]
    [InlineData("100%-10", 200, 190)]
    [InlineData("10+20-5", 0, 25)]
    [InlineData("-10", 0, -10)]
    [InlineData("10--5", 0, 5)]
    [InlineData("50% + 4", 101, 54)]
    [InlineData(" 1.5 ", 0, 1.5)]
    public void LengthExpressionEvaluatesItsTermsAgainstTheSize(string text, double size, double expected)
    {
        Assert.Equal(expected, LengthExpression.Parse(text).Evaluate(size));
    }

    /// <summary>
    /// Letters, a decimal comma, exponent notation and a trailing operator all throw
    /// ArgumentException.
    /// </summary>
    [Theory]
    [InlineData("abc")]
    [InlineData("1,5")]
    [InlineData("1e-3")]
    [InlineData("10-")]
    public void LengthExpressionRejectsTextThatIsNoLength(string text)
    {
        Assert.Throws<ArgumentException>(() => LengthExpression.Parse(text));
    }

    [Fact]
    public void AttributeReaderReadsTypedAttributesAndNullWhenAbsent()
    {
        using (var reader = Element("<line x='100%-10' thickness='1.5' cap='round' visible='True' />"))
        {
            // GetLength returns a nullable expression, so the test uses Value before evaluating it
            // against a size.
            Assert.Equal(190, AttributeReader.GetLength(reader, "x").Value.Evaluate(200));
            Assert.Equal(1.5, AttributeReader.GetDouble(reader, "thickness"));
            Assert.Equal(PenLineCap.Round, AttributeReader.GetEnum<PenLineCap>(reader, "cap"));
            Assert.True(AttributeReader.GetBool(reader, "visible"));
            // Each getter returns null for an absent attribute instead of throwing.
            Assert.Null(AttributeReader.GetLength(reader, "y"));
            Assert.Null(AttributeReader.GetDouble(reader, "y"));
            Assert.Null(AttributeReader.GetEnum<PenLineCap>(reader, "y"));
            Assert.Null(AttributeReader.GetBool(reader, "y"));
        }
    }

    [Fact]
    public void AttributeReaderThrowsOnTextThatDoesNotParse()
    {
        using (var reader = Element("<line thickness='thick' cap='pointed' visible='maybe' />"))
        {
            // Text that does not parse throws FormatException for doubles and booleans, but
            // ArgumentException for enums.
            Assert.Throws<FormatException>(() => AttributeReader.GetDouble(reader, "thickness"));
            Assert.Throws<ArgumentException>(() => AttributeReader.GetEnum<PenLineCap>(reader, "cap"));
            Assert.Throws<FormatException>(() => AttributeReader.GetBool(reader, "visible"));
        }
    }

    [Theory]
    [InlineData(@"C:\App\MainPage.xaml(12)", @"C:\App\MainPage.xaml", 12)]
    [InlineData("Views/Page.xaml(3,7)", "Views/Page.xaml", 3)]
    public void SourceLocationReadsFileAndLine(string text, string file, int line)
    {
        SourceLocation location;
        Assert.True(SourceLocation.TryParse(text, out location));
        Assert.Equal(file, location.GetFileName());
        Assert.Equal(line, location.GetLineNumber());
    }

    /// <summary>
    /// Null, empty text, a name without parentheses, parentheses without a name, a non-numeric line
    /// and a negative line are all rejected.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("MainPage.xaml")]
    [InlineData("(12)")]
    [InlineData("MainPage.xaml(twelve)")]
    [InlineData("MainPage.xaml(-1)")]
    public void SourceLocationRejectsOtherText(string text)
    {
        SourceLocation location;
        Assert.False(SourceLocation.TryParse(text, out location));
        Assert.Null(location);
    }

    static XmlReader Element(string xml)
    {
        var reader = XmlReader.Create(new StringReader(xml));
        // MoveToContent skips to the root element, so its attributes can be read at once.
        reader.MoveToContent();
        return reader;
    }
}
