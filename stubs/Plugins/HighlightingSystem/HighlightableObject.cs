// Stand-in for the HighlightingSystem plugin: HighlightableObject keeps its highlighting state and fades the constant
// highlight in and out over time; HighlightingEffect (the camera's renderer part) draws nothing.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
    const float transitionSpeed = 4f;

    bool constantly;
    float target;
    public bool occluder { get; private set; }
    public Color constantColor { get; private set; } = Color.yellow;
    /// <summary>0 off to 1 fully on; follows the constant state at the plugin's transition speed.</summary>
    public float transitionValue { get; private set; }

    public void ConstantOn() { constantly = true; target = 1f; }
    public void ConstantOn(Color color) { constantColor = color; ConstantOn(); }
    public void ConstantOff() { constantly = false; target = 0f; }
    public void ConstantSwitch() { if (constantly) ConstantOff(); else ConstantOn(); }
    public void ConstantOnImmediate() { ConstantOn(); transitionValue = 1f; }
    public void ConstantOnImmediate(Color color) { constantColor = color; ConstantOnImmediate(); }
    public void ConstantOffImmediate() { ConstantOff(); transitionValue = 0f; }
    public void ConstantSwitchImmediate() { if (constantly) ConstantOffImmediate(); else ConstantOnImmediate(); }
    public void Off() { constantly = false; target = 0f; transitionValue = 0f; }
    public void OccluderOn() { occluder = true; }
    public void OccluderOff() { occluder = false; }
    public void OccluderSwitch() { occluder = !occluder; }
    public bool isConstantOn { get { return constantly; } }

    void Update()
    {
        transitionValue = Mathf.MoveTowards(transitionValue, target, Time.deltaTime * transitionSpeed);
    }
}

public class HighlightingEffect : MonoBehaviour
{
}
