// Stand-in for the OpenVR API (Valve.VR): no headset here, so OpenVR.Init reports none and OpenVR.System stays null unless a test's own call connects one.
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

    /// <summary>The headset's system interface; only exists while a headset is connected (only by a test's own call).</summary>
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
        static CVRSystem headset;

        /// <summary>The system that Init found; null while no headset is connected.</summary>
        public static CVRSystem System { get; private set; }

        /// <summary>Looks for a headset: the error is Init_HmdNotFound and the result null unless one is connected.</summary>
        public static CVRSystem Init(ref EVRInitError peError, EVRApplicationType eApplicationType = EVRApplicationType.VRApplication_Scene)
        {
            System = headset;
            peError = headset != null ? EVRInitError.None : EVRInitError.Init_HmdNotFound;
            return System;
        }

        /// <summary>A test's own call plugs a headset in (or out, which also ends its system); nothing in a run does.</summary>
        public static void ConnectHeadset(bool connected)
        {
            headset = connected ? new CVRSystem() : null;
            if (!connected) System = null;
        }
    }
}
