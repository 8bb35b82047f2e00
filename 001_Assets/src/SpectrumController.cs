using UnityEngine;

/// <summary>
/// This script demonstrates smooth change of constant highlighting color.
/// </summary>
public class SpectrumController : HighlightingController
{
    /// <summary>
    /// 1530 = 6 × 255, the length of one full colour cycle; counter and every channel phase wrap at
    /// this value.
    /// </summary>
    readonly int period = 3 * 5 * 6 * 17;

    /// <summary>
    /// Counter of the animation.
    /// </summary>
    float counter = 0f;

    /// <summary>
    /// Speed of transition of highlighted color.
    /// </summary>
    public float speed = 200f;

    /// <summary>
    /// Method AfterUpdate of parent class HighlightingController is overrided in this child class.
    /// It makes necessary calculations after Update(), separately from controls, to avoid
    /// code duplication and make it clear.
    /// </summary>
    protected override void AfterUpdate()
    {
        base.AfterUpdate();

        int x = (int)counter;
        Color c = new Color(
            GetColorValue(1020, x), // RED color value
            GetColorValue(0, x), // GREEN color value
            GetColorValue(510, x), // BLUE color value
            1f // ALPHA color value
            );
        // The colour is set without transition every frame, so the hue follows counter exactly.
        ho.ConstantOnImmediate(c);

        // At speed 200 one full cycle takes 1530 / 200 = 7.65 seconds.
        counter += Time.deltaTime * speed;
        counter %= period;
    }

    /// <summary>
    /// Calculates specific character of color visibility depending on current time.
    /// This method produce smooth change of constant highlighting color.
    /// </summary>
    float GetColorValue(int offset, int x)
    {
        int ret = 0;
        // C# % keeps the sign of the dividend, so a negative remainder is shifted into 0..1529; x
        // 0 with offset 1020 gives -1020, then 510.
        x = (x - offset) % period;
        if (x < 0)
            x += period;
        // Ramp up over 0..254, hold 255 over 255..764, ramp down over 765..1019, zero over
        // 1020..1529; offsets 0, 510 and 1020 shift the channels by a third of a cycle.
        if (x < 255)
            ret = x;
        if (x >= 255 && x < 255 * 3)
            ret = 255;
        if (x >= 255 * 3 && x < 255 * 4)
            ret = 255 * 4 - x;
        return (float)ret / 255f;
    }
}
