/*
 * Small UI helpers of the client: the selection switch, theme colors, colors from ARGB values,
 * elements from XAML text and the pair type.
 */
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Media;

internal static class SpySettings {
    /// <summary>
    /// Tapping selects elements only while the app is registered with the desktop tool.
    /// </summary>
    public static bool IsSelectionEnabled() {
        return RegistrationService.GetInstance().CheckRegistered();
    }
}

internal static class ThemeResources {
    public static readonly Color WhiteColor = Colors.White;

    public static readonly Color BlackColor = Colors.Black;
}

internal static class ColorConverter {
    public static Color FromArgb(byte a, byte r, byte g, byte b) {
        return Color.FromArgb(a, r, g, b);
    }
}

internal static class ColorExtensions {
    /// <summary>
    /// The color of a 0xAARRGGBB value.
    /// </summary>
    public static Color ToColor(this int argb) {
        return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
    }
}

internal static class LayoutHelper {
    public static object CreateFromXaml(string format, params object[] args) {
        return XamlReader.Parse(string.Format(CultureInfo.InvariantCulture, format, args));
    }
}

internal sealed class Pair<T0, T1> {
    private readonly T0 item1;
    private readonly T1 item2;

    public Pair(T0 first, T1 second) {
        item1 = first;
        item2 = second;
    }

    public T0 Item1() {
        return item1;
    }

    public T1 Item2() {
        return item2;
    }
}

/// <summary>
/// Keeps what the selection overlay has selected; the overlay holds one.
/// </summary>
internal sealed class SelectionTracker {
}
