// Stand-in for the OpenVR API (Valve.VR): there is no headset here, so OpenVR.Init reports none and OpenVR.System stays null.
using UnityEngine;

namespace Valve.VR
{
    public enum EVRInitError { None = 0, Init_HmdNotFound = 108 }
    public enum EVRApplicationType { VRApplication_Other = 0, VRApplication_Scene = 1 }

    /// <summary>Controller buttons; each is a bit (1 &lt;&lt; id) of a state's button masks. Axis0 is the touchpad, Axis1 the trigger.</summary>
    public enum EVRButtonId
    {
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33,
    }

    public struct VRControllerAxis_t { public float x, y; }

    public struct VRControllerState_t
    {
        public uint unPacketNum;
        public ulong ulButtonPressed;
        public ulong ulButtonTouched;
        public VRControllerAxis_t rAxis0;
        public VRControllerAxis_t rAxis1;
    }

    /// <summary>The headset's system interface; only exists while a headset is connected, which is never here.</summary>
    public class CVRSystem
    {
        internal CVRSystem() { }

        public bool GetControllerState(uint unControllerDeviceIndex, ref VRControllerState_t pControllerState)
        {
            pControllerState = SteamVR_Controller.Input((int)unControllerDeviceIndex).state;
            return true;
        }
    }

    public static class OpenVR
    {
        /// <summary>Null: no headset is connected.</summary>
        public static CVRSystem System { get; private set; }

        /// <summary>Looks for a headset; there is none, so the error is Init_HmdNotFound and the result null.</summary>
        public static CVRSystem Init(ref EVRInitError peError, EVRApplicationType eApplicationType = EVRApplicationType.VRApplication_Scene)
        {
            System = null;
            peError = EVRInitError.Init_HmdNotFound;
            return null;
        }
    }
}
