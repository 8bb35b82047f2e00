using UnityEngine;

namespace ElraNix
{
    /// <summary>
    /// 颜色转换
    /// </summary>
    public static class ColorConventor
    {
        /// <summary>
        /// "RRGGBB" or "RRGGBBAA", with or without a leading '#', to a Color; e.g. "71A630" gives
        /// (113, 166, 48, 255) / 255. Text that is no such hex colour gives white and logs an error.
        /// </summary>
        public static Color HexToColor(string _hex)
        {
            if (_hex == null)
            {
                Debuger.LogError("HexToColor: color is null!");
                return Color.white;
            }
            string hex = _hex.Trim().TrimStart('#');
            if (hex.Length != 6 && hex.Length != 8)
            {
                Debuger.LogError("HexToColor: wrong color " + _hex);
                return Color.white;
            }
            byte r, g, b, a = 255;
            if (!ParseByte(hex, 0, out r) || !ParseByte(hex, 2, out g) || !ParseByte(hex, 4, out b)
                || (hex.Length == 8 && !ParseByte(hex, 6, out a)))
            {
                Debuger.LogError("HexToColor: wrong color " + _hex);
                return Color.white;
            }
            return new Color32(r, g, b, a);
        }

        private static bool ParseByte(string _hex, int _start, out byte _value)
        {
            return byte.TryParse(_hex.Substring(_start, 2), System.Globalization.NumberStyles.HexNumber,
                System.Globalization.CultureInfo.InvariantCulture, out _value);
        }
    }
}
