using UnityEngine;

/// <summary>
/// Even though we are working with standard fixed highlighter,
/// it also allow to use some advanced features.
/// This controller show how to handle occlusion highlighting.
///
/// UI Controls
/// </summary>
public class OccluderController : HighlightingController
{
    /// <summary>
    /// Offset to show menu from the selected corner.
    /// </summary>
    int ox = -220;

    /// <summary>
    /// Offset to show menu from the top side.
    /// </summary>
    int oy = 20;

    /// <summary>
    /// This method is called to draw GUI.
    /// Here we create menu to dynamically configure highlighter object.
    /// </summary>
    void OnGUI()
    {
        // ox is negative, so the menu starts 220 pixels left of the right edge; a 1280-pixel-wide
        // screen gives x = 1060.
        var x = Screen.width + ox;
        GUI.Label(new Rect(x, oy, 500, 100), "Occluder (moving wall) controls:");
        // GUI.Button returns true only for the event of the click, so one click toggles the
        // occluder once.
        if (GUI.Button(new Rect(x, oy + 30, 200, 30), "Toggle Occluder"))
        {
            ho.OccluderSwitch();
        }
    }
}
