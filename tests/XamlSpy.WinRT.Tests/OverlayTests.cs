using System;
using System.IO;
using System.Xml;
using Windows.UI.Xaml.Media;
using Xunit;

// The overlays' plain logic: guide lengths, the guides markup attributes, source locations and
// the markup the icon factory loads.
public class OverlayTests
{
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

    [Fact]
    public void LengthValueKeepsItsUnit()
    {
        var percentage = LengthValue.Parse("50%");
        Assert.Equal(LengthUnit.Percentage, percentage.GetUnit());
        Assert.Equal(50, percentage.GetAmount());
        Assert.Equal(LengthUnit.Value, LengthValue.Parse("12").GetUnit());
        Assert.Equal(0, new LengthExpression().Evaluate(100));
    }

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
            Assert.Equal(190, AttributeReader.vs(reader, "x").Value.Evaluate(200));
            Assert.Equal(1.5, AttributeReader.vq(reader, "thickness"));
            Assert.Equal(PenLineCap.Round, AttributeReader.a<PenLineCap>(reader, "cap"));
            Assert.True(AttributeReader.a(reader, "visible"));
            Assert.Null(AttributeReader.vs(reader, "y"));
            Assert.Null(AttributeReader.vq(reader, "y"));
            Assert.Null(AttributeReader.a<PenLineCap>(reader, "y"));
            Assert.Null(AttributeReader.a(reader, "y"));
        }
    }

    [Fact]
    public void AttributeReaderThrowsOnTextThatDoesNotParse()
    {
        using (var reader = Element("<line thickness='thick' cap='pointed' visible='maybe' />"))
        {
            Assert.Throws<FormatException>(() => AttributeReader.vq(reader, "thickness"));
            Assert.Throws<ArgumentException>(() => AttributeReader.a<PenLineCap>(reader, "cap"));
            Assert.Throws<FormatException>(() => AttributeReader.a(reader, "visible"));
        }
    }

    [Theory]
    [InlineData("#80FF0000", true, 0x80FF0000u)]
    [InlineData(" #00FF00 ", true, 0xFF00FF00u)]
    [InlineData("#FFF", false, 0u)]
    [InlineData("Red", false, 0u)]
    [InlineData("#GG000000", false, 0u)]
    public void AttributeReaderParsesHexColors(string text, bool parsed, uint expected)
    {
        uint argb;
        Assert.Equal(parsed, AttributeReader.TryParseColor(text, out argb));
        if (parsed)
            Assert.Equal(expected, argb);
    }

    [Fact]
    public void AttributeReaderSplitsDashPatterns()
    {
        Assert.Equal(new[] { 2d, 1d, 0.5 }, AttributeReader.ParseNumbers("2, 1  0.5"));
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

    [Fact]
    public void IconFactoryDeclaresTheXamlNamespaceOnlyWhereItIsMissing()
    {
        const string ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        Assert.Equal("<Path xmlns=\"" + ns + "\" Data='M0,0' />", IconFactory.AddDefaultNamespace("<Path Data='M0,0' />"));
        Assert.Equal("<?xml version='1.0'?><Path xmlns=\"" + ns + "\"/>", IconFactory.AddDefaultNamespace("<?xml version='1.0'?><Path/>"));
        var declared = "<Storyboard xmlns='" + ns + "' RepeatBehavior='2x'/>";
        Assert.Equal(declared, IconFactory.AddDefaultNamespace(declared));
    }

    static XmlReader Element(string xml)
    {
        var reader = XmlReader.Create(new StringReader(xml));
        reader.MoveToContent();
        return reader;
    }
}
