/*
 * Exposes twenty-one numbered text values, each made by passing its own fixed integer to
 * StringDecoder.Decode. The methods take no arguments and share no state, so any code in the
 * assembly can call them in any order. The class holds no fields and does not cache the returned
 * strings itself.
 */
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml;

/// <summary>
/// The numbers in the method names carry no meaning in this code, so a caller has to choose the
/// accessor whose text it needs. Renaming or reordering the methods changes no returned value,
/// because each value depends only on the constant its method passes to Decode. Changing a constant
/// changes only that one method's text.
/// </summary>
internal static class ResourceStrings {

    public static string GetText01() {
        return StringDecoder.Decode(-1650827693);
    }

    public static string GetText02() {
        return StringDecoder.Decode(-1650827428);
    }

    public static string GetText03() {
        return StringDecoder.Decode(-1650827758);
    }

    public static string GetText04() {
        return StringDecoder.Decode(-1650827604);
    }

    public static string GetText05() {
        return StringDecoder.Decode(-1650827327);
    }

    public static string GetText06() {
        return StringDecoder.Decode(-1650827544);
    }

    public static string GetText07() {
        return StringDecoder.Decode(-1650829012);
    }

    public static string GetText08() {
        return StringDecoder.Decode(-1650828260);
    }

    public static string GetText09() {
        return StringDecoder.Decode(-1650829052);
    }

    public static string GetText10() {
        return StringDecoder.Decode(-1650828954);
    }

    public static string GetText11() {
        return StringDecoder.Decode(-1650828870);
    }

    public static string GetText12() {
        return StringDecoder.Decode(-1650828923);
    }

    public static string GetText13() {
        return StringDecoder.Decode(-1650828845);
    }

    public static string GetText14() {
        return StringDecoder.Decode(-1650829249);
    }

    public static string GetText15() {
        return StringDecoder.Decode(-1650829296);
    }

    public static string GetText16() {
        return StringDecoder.Decode(-1650829200);
    }

    public static string GetText17() {
        return StringDecoder.Decode(-1650829239);
    }

    public static string GetText18() {
        return StringDecoder.Decode(-1650829141);
    }

    public static string GetText19() {
        return StringDecoder.Decode(-1650829062);
    }

    public static string GetText20() {
        return StringDecoder.Decode(-1650829085);
    }

    public static string GetText21() {
        return StringDecoder.Decode(-1650828508);
    }
}
