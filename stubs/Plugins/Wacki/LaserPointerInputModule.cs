// Stand-in for Wacki's LaserPointerInputModule: the EventSystem's input module for VR laser pointers; with no headset no pointer sends it input.
using UnityEngine.EventSystems;

namespace Wacki
{
    /// <summary>Added to the EventSystem for the VR view. Its pointers are the hand controllers, which only a headset
    /// would move, so it never raises pointer events here; the mouse and the player's actions go on as before.</summary>
    public class LaserPointerInputModule : BaseInputModule
    {
    }
}
