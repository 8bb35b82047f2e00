// Stand-in for SteamVR's SteamVR_TrackedController: a hand controller's button events; with no headset they come only from the Raise methods a test calls.
using UnityEngine;
using Valve.VR;

public struct ClickedEventArgs
{
    public uint controllerIndex;
    /// <summary>The pressed-button mask (bit 1 &lt;&lt; EVRButtonId) at the event.</summary>
    public uint flags;
    public float padX, padY;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

/// <summary>
/// Keeps the controller's state (controllerState, also what SteamVR_Controller.Input(controllerIndex) reads) and raises
/// an event per button change through the virtual On... methods. Update polls OpenVR.System when a headset is there
/// (only one a test connects); otherwise the state changes only through RaiseMenuClicked, RaiseTriggerClicked, RaisePadTouched... .
/// </summary>
public class SteamVR_TrackedController : MonoBehaviour
{
    public uint controllerIndex;
    public VRControllerState_t controllerState;

    public event ClickedEventHandler MenuButtonClicked, MenuButtonUnclicked, TriggerClicked, TriggerUnclicked,
        Gripped, Ungripped, PadTouched, PadUntouched;

    public virtual void OnMenuClicked(ClickedEventArgs e) { if (MenuButtonClicked != null) MenuButtonClicked(this, e); }
    public virtual void OnMenuUnclicked(ClickedEventArgs e) { if (MenuButtonUnclicked != null) MenuButtonUnclicked(this, e); }
    public virtual void OnTriggerClicked(ClickedEventArgs e) { if (TriggerClicked != null) TriggerClicked(this, e); }
    public virtual void OnTriggerUnclicked(ClickedEventArgs e) { if (TriggerUnclicked != null) TriggerUnclicked(this, e); }
    public virtual void OnGripped(ClickedEventArgs e) { if (Gripped != null) Gripped(this, e); }
    public virtual void OnUngripped(ClickedEventArgs e) { if (Ungripped != null) Ungripped(this, e); }
    public virtual void OnPadTouched(ClickedEventArgs e) { if (PadTouched != null) PadTouched(this, e); }
    public virtual void OnPadUntouched(ClickedEventArgs e) { if (PadUntouched != null) PadUntouched(this, e); }

    /// <summary>Reads the controller from the headset's system and raises an event per changed button; no headset, no change.</summary>
    protected virtual void Update()
    {
        var system = OpenVR.System;
        var polled = new VRControllerState_t();
        if (system == null || !system.GetControllerState(controllerIndex, ref polled)) return;
        var old = controllerState;
        controllerState = polled;
        Edge(old.ulButtonPressed, polled.ulButtonPressed, EVRButtonId.k_EButton_ApplicationMenu, OnMenuClicked, OnMenuUnclicked);
        Edge(old.ulButtonPressed, polled.ulButtonPressed, EVRButtonId.k_EButton_Axis1, OnTriggerClicked, OnTriggerUnclicked);
        Edge(old.ulButtonPressed, polled.ulButtonPressed, EVRButtonId.k_EButton_Grip, OnGripped, OnUngripped);
        Edge(old.ulButtonTouched, polled.ulButtonTouched, EVRButtonId.k_EButton_Axis0, OnPadTouched, OnPadUntouched);
    }

    void Edge(ulong before, ulong after, EVRButtonId button, System.Action<ClickedEventArgs> down, System.Action<ClickedEventArgs> up)
    {
        ulong bit = 1UL << (int)button;
        if ((before & bit) == (after & bit)) return;
        if ((after & bit) != 0) down(Args()); else up(Args());
    }

    ClickedEventArgs Args()
    {
        return new ClickedEventArgs { controllerIndex = controllerIndex, flags = (uint)controllerState.ulButtonPressed, padX = controllerState.rAxis0.x, padY = controllerState.rAxis0.y };
    }

    /// <summary>Sets a button's bit in the pressed (or touched) mask, hands the state to SteamVR_Controller and returns the event's arguments.</summary>
    ClickedEventArgs Set(EVRButtonId button, bool on, bool touch = false)
    {
        ulong bit = 1UL << (int)button;
        if (touch) controllerState.ulButtonTouched = on ? controllerState.ulButtonTouched | bit : controllerState.ulButtonTouched & ~bit;
        else controllerState.ulButtonPressed = on ? controllerState.ulButtonPressed | bit : controllerState.ulButtonPressed & ~bit;
        controllerState.unPacketNum++;
        SteamVR_Controller.Input((int)controllerIndex).state = controllerState;
        return Args();
    }

    // ---- simulated input: what a test calls in place of a user's hand ----
    public void RaiseMenuClicked() { OnMenuClicked(Set(EVRButtonId.k_EButton_ApplicationMenu, true)); }
    public void RaiseMenuUnclicked() { OnMenuUnclicked(Set(EVRButtonId.k_EButton_ApplicationMenu, false)); }
    public void RaiseTriggerClicked() { controllerState.rAxis1.x = 1; OnTriggerClicked(Set(EVRButtonId.k_EButton_Axis1, true)); }
    public void RaiseTriggerUnclicked() { controllerState.rAxis1.x = 0; OnTriggerUnclicked(Set(EVRButtonId.k_EButton_Axis1, false)); }
    public void RaiseGripped() { OnGripped(Set(EVRButtonId.k_EButton_Grip, true)); }
    public void RaiseUngripped() { OnUngripped(Set(EVRButtonId.k_EButton_Grip, false)); }

    /// <summary>The thumb lands on the touchpad at (padX, padY), each in -1..1.</summary>
    public void RaisePadTouched(float padX, float padY)
    {
        controllerState.rAxis0 = new VRControllerAxis_t { x = Mathf.Clamp(padX, -1, 1), y = Mathf.Clamp(padY, -1, 1) };
        OnPadTouched(Set(EVRButtonId.k_EButton_Axis0, true, true));
    }

    /// <summary>The thumb moves on the touchpad without lifting (no event; SteamVR_Controller.GetAxis reads the new place).</summary>
    public void SetPadPosition(float padX, float padY)
    {
        controllerState.rAxis0 = new VRControllerAxis_t { x = Mathf.Clamp(padX, -1, 1), y = Mathf.Clamp(padY, -1, 1) };
        SteamVR_Controller.Input((int)controllerIndex).state = controllerState;
    }

    public void RaisePadUntouched()
    {
        controllerState.rAxis0 = new VRControllerAxis_t();
        OnPadUntouched(Set(EVRButtonId.k_EButton_Axis0, false, true));
    }
}
