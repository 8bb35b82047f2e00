// Stand-in for Unity's ColorUtility (UnityEngine): HTML colour strings to and from Color.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class ColorUtility
    {
        // The literal names Unity documents for TryParseHtmlString (same values as rich text).
        private static readonly Dictionary<string, Color32> Named = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", new Color32(0xFF, 0x00, 0x00, 0xFF) },
            { "cyan", new Color32(0x00, 0xFF, 0xFF, 0xFF) },
            { "blue", new Color32(0x00, 0x00, 0xFF, 0xFF) },
            { "darkblue", new Color32(0x00, 0x00, 0xA0, 0xFF) },
            { "lightblue", new Color32(0xAD, 0xD8, 0xE6, 0xFF) },
            { "purple", new Color32(0x80, 0x00, 0x80, 0xFF) },
            { "yellow", new Color32(0xFF, 0xFF, 0x00, 0xFF) },
            { "lime", new Color32(0x00, 0xFF, 0x00, 0xFF) },
            { "fuchsia", new Color32(0xFF, 0x00, 0xFF, 0xFF) },
            { "white", new Color32(0xFF, 0xFF, 0xFF, 0xFF) },
            { "silver", new Color32(0xC0, 0xC0, 0xC0, 0xFF) },
            { "grey", new Color32(0x80, 0x80, 0x80, 0xFF) },
            { "black", new Color32(0x00, 0x00, 0x00, 0xFF) },
            { "orange", new Color32(0xFF, 0xA5, 0x00, 0xFF) },
            { "brown", new Color32(0xA5, 0x2A, 0x2A, 0xFF) },
            { "maroon", new Color32(0x80, 0x00, 0x00, 0xFF) },
            { "green", new Color32(0x00, 0x80, 0x00, 0xFF) },
            { "olive", new Color32(0x80, 0x80, 0x00, 0xFF) },
            { "navy", new Color32(0x00, 0x00, 0x80, 0xFF) },
            { "teal", new Color32(0x00, 0x80, 0x80, 0xFF) },
            { "aqua", new Color32(0x00, 0xFF, 0xFF, 0xFF) },
            { "magenta", new Color32(0xFF, 0x00, 0xFF, 0xFF) },
        };

        // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" (alpha defaults to FF) or one of the names above; case-insensitive.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#')
            {
                if (!Named.TryGetValue(htmlString, out Color32 named)) return false;
                color = named;
                return true;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++) { expanded[2 * i] = hex[i]; expanded[2 * i + 1] = hex[i]; }
                hex = new string(expanded);
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            foreach (char ch in hex) if (!Uri.IsHexDigit(ch)) return false;
            byte Part(int i) => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            color = new Color32(Part(0), Part(1), Part(2), hex.Length == 8 ? Part(3) : (byte)255);
            return true;
        }

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
