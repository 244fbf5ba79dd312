/*
 * Extension methods that build a Unity Color from a hex string and invert a color's RGB channels.
 */
using System.Globalization;
using UnityEngine;

namespace Extensions.Colors
{
    public static class ColorExtension
    {
        public static Color Hex(this Color value, string hex)
        {
            // Only 6 or 8 digits with no leading sign pass, and anything else yields opaque white.
            if (hex.Length % 2 == 1 || hex.Length < 6 || hex.Length > 8)
            {
                value = Color.white;
                Debug.Log("hex length: " + hex.Length);
                Debug.Log("hex % 2 == " + (hex.Length % 2));
                return value;
            }
            value = Color.white;
            // Each digit pair maps 0..255 to 0..1, so "FF8000" gives r 1, g about 0.502 and b 0,
            // and alpha stays 1 unless two more digits follow.
            value.r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255.0f;
            value.g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255.0f;
            value.b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255.0f;
            if (hex.Length == 8)
            {
                value.a = int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255.0f;
            }
            return value;
        }

        public static Color Inverse(this Color value)
        {
            return Inverse(value, value.a);
        }
    
        public static Color Inverse(this Color value, float alpha)
        {
            // Alpha is set separately, so (0.2, 0.5, 1) becomes (0.8, 0.5, 0).
            value.r = 1f - value.r;
            value.g = 1f - value.g;
            value.b = 1f - value.b;
            value.a = alpha;
            return value;
        }
    }
}
