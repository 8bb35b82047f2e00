using UnityEngine;

/// <summary>
/// This controller shows how to switch between different highlighting modes during scene.
/// All of that functionality could be implemented in external code with access public API,
/// but in some cases, like connecting to 3rd party mobile controls or assets, it is much easier
/// to implement it in internal script.
///
/// Press (Tab) to switch to constant highlighting
/// Press (Q) to switch to constant highlighting immediately (w/o transition)
/// Press (Z) to switch to turn highlighting Off
/// </summary>
public class HighlightingController : MonoBehaviour
{
    /// <summary>
    /// Link for HighlightableObject component
    /// </summary>
    protected HighlightableObject ho;

    /// <summary>
    /// Method Awake is called on the object after all its components has been created and added to it.
    /// Here we create HighlightableObject component and add it to the object.
    /// </summary>
    void Awake()
    {
        // Awake adds a fresh HighlightableObject to this object, so each controller gets its own,
        // and subclasses rely on ho being set here.
        ho = gameObject.AddComponent<HighlightableObject>();
    }

    /// <summary>
    /// Method Update that detects controls input.
    /// </summary>
    protected void Update()
    {
        // Tab and Q are exclusive: if both go down in one frame, only the Tab switch runs.
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            ho.ConstantSwitch();
        }
        else if (Input.GetKeyDown(KeyCode.Q))
        {
            // This is an example of immediate switch, without any transition.
            ho.ConstantSwitchImmediate();
        }
        // Z is checked on its own, so pressing it with Tab or Q in the same frame turns
        // highlighting off after the switch.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            ho.Off();
        }
        // Runs every frame after input handling, so overrides see the state the keys just set.
        AfterUpdate();
    }

    /// <summary>
    /// Method AfterUpdate is called after Update().
    /// Useful to have separate method to override in the child classes.
    /// </summary>
    protected virtual void AfterUpdate()
    {
    }
}
