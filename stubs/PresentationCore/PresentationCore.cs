// Stand-in for WPF's PresentationCore, which Mono lacks: the colour and font family of the
// package's colour table, the element type that its WPF windows derive from, the visual and DPI
// scale types the shell's DPI helper names, and the clipboard.
using System;

namespace System.Windows
{
    /// <summary>
    /// An element of a WPF window: never visible here.
    /// </summary>
    public class UIElement : System.Windows.Media.Visual
    {
        public bool IsVisible => false;
    }

    /// <summary>
    /// A visual's DPI scale, which the shell's DPI helper reads from WPF.
    /// </summary>
    public struct DpiScale
    {
    }

    /// <summary>
    /// The system clipboard, as WinForms keeps it.
    /// </summary>
    public static class Clipboard
    {
        public static bool ContainsText() => System.Windows.Forms.Clipboard.ContainsText();
        public static string GetText() => System.Windows.Forms.Clipboard.GetText();
    }
}

namespace System.Windows.Media
{
    /// <summary>
    /// A WPF visual; the shell's DPI helpers name the type.
    /// </summary>
    public class Visual : DependencyObject
    {
    }

    [Serializable]
    public struct Color : IFormattable, IEquatable<Color>
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

        public bool Equals(Color other) => A == other.A && R == other.R && G == other.G && B == other.B;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        /// <summary>
        /// "#AARRGGBB", as WPF writes a colour.
        /// </summary>
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
        public string ToString(IFormatProvider provider) => ToString();
        public string ToString(string format, IFormatProvider provider) => ToString();
    }

    /// <summary>
    /// A font family by its name.
    /// </summary>
    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; }
    }

    public static class Colors
    {
        public static Color Black => Color.FromRgb(0, 0, 0);
        public static Color White => Color.FromRgb(255, 255, 255);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color DarkRed => Color.FromRgb(0x8B, 0, 0);
        public static Color Gray => Color.FromRgb(0x80, 0x80, 0x80);
    }
}
