using UnityEngine;

/// <summary>
/// This controller set always On occlusion highlighting with standard highlighter.
///
/// Here we set `always` occlusion highlighting in script, because this object is static!
///
/// No special action required from the user
/// </summary>
public class StaticOccluderController : MonoBehaviour
{
    /// <summary>
    /// Method Awake is called on the object after all its components has been created and added to it.
    /// Here we create HighlightableObject component, add it to the object
    /// and set always On occlusion highlighting.
    /// </summary>
    void Awake()
    {
        // Set once in Awake and never changed, so occlusion highlighting is on from the first
        // frame.
        var ho = gameObject.AddComponent<HighlightableObject>();
        ho.OccluderOn();
    }
}
