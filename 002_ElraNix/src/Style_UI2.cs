/*
 * Shared UI styling values. The colours are parsed once from HTML-style strings by getHtmlColor,
 * which returns black when a string fails to parse.
 */
using UnityEngine;

public static class Style_UI2
{
    public static Color MainColor = getHtmlColor("#60920A");
    public static Color Color_button_default = getHtmlColor("#999999");
    public static Color Color_button_focus = getHtmlColor("#60920A");

    public static Font MainFont = new Font("微软雅黑");
    public static float MainFontSize = 14;
    public static Color MainFontColor = getHtmlColor("#999999");

    public static Color getHtmlColor(string color_str)
    {
        Color _color;
        bool _parsed = ColorUtility.TryParseHtmlString(color_str, out _color);
        if (_parsed)
        {
            return _color;
        }
        return Color.black;
    }
}
