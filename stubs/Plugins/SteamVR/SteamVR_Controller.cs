// Stand-in for SteamVR's SteamVR_Controller: the input state of each controller index, set here only by SteamVR_TrackedController's Raise methods.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class SteamVR_Controller
{
    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    /// <summary>The controller with this device index (one object an index).</summary>
    public static Device Input(int deviceIndex)
    {
        Device d;
        if (!devices.TryGetValue(deviceIndex, out d)) devices[deviceIndex] = d = new Device((uint)deviceIndex);
        return d;
    }

    public class Device
    {
        public uint index { get; private set; }
        internal VRControllerState_t state;
        internal Device(uint index) { this.index = index; }

        /// <summary>The axis of a button: Axis0 the touchpad (x, y in -1..1), Axis1 the trigger (x in 0..1).</summary>
        public Vector2 GetAxis(EVRButtonId buttonId = EVRButtonId.k_EButton_Axis0)
        {
            if (buttonId == EVRButtonId.k_EButton_Axis0) return new Vector2(state.rAxis0.x, state.rAxis0.y);
            if (buttonId == EVRButtonId.k_EButton_Axis1) return new Vector2(state.rAxis1.x, state.rAxis1.y);
            return Vector2.zero;
        }

        /// <summary>A vibration of the hand controller; no device, so nothing to drive.</summary>
        public void TriggerHapticPulse(ushort durationMicroSec = 500, EVRButtonId buttonId = EVRButtonId.k_EButton_Axis0) { }
    }
}
