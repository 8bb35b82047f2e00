/*
 * Extends a SteamVR controller to pick scene objects with a forward ray, grab furniture and throw
 * it. Each frame, UpdateSelectGameObject tracks the object hit, sends OnHandEnterHandler and
 * OnHandExitHandler by message as the target changes, and pulses the controller over furniture.
 * The trigger sends OnHandClickTrigger to that object, and the grip parents an object tagged
 * FurnitureShow to the hand. Releasing the grip hands the object back to its old parent with a
 * Rigidbody pushed by its last motion, and releasing the menu button switches to the 3D view.
 */
using System.Collections;
using UnityEngine;
using Valve.VR;

public class SHandController_3DEvent : SteamVR_TrackedController
{
    [SerializeField]
    private Wacki.ViveUILaserPointer m_pViviUILaserPointer;//引导线2D事件


    /// <summary>
    /// The grab target doubles as the held object; while it is parented to this hand, selection
    /// updates stop, so it stays the target until release.
    /// </summary>
    [SerializeField]
    private GameObject s_pSelectObject;//触碰的Obje

    public Transform s_pFurnitureParent = null;//抓取前家具的父节点

    public Vector3 s_vPrePostion;//记录抓取时上一帧家具位置

    void Start()
    {
        if (!m_pViviUILaserPointer)
        {
            m_pViviUILaserPointer = GetComponent<Wacki.ViveUILaserPointer>();
        }
    }

    void Update()
    {
        // Keeps the base controller's per-frame button polling running, which raises the click
        // callbacks overridden below.
        base.Update();
        UpdateSelectGameObject();
    }

    #region 菜单键--是否切换座度视角
    public override void OnMenuClicked(ClickedEventArgs e)
    {
        base.OnMenuClicked(e);
        Debuger.Log("Click Menu flags: " + e.flags);
    }

    public override void OnMenuUnclicked(ClickedEventArgs e)
    {
        base.OnMenuUnclicked(e);
        Debuger.Log("UnClick Menu flags: " + e.flags);
        // The view switch waits in a coroutine until the end of the frame rather than running
        // inside the button callback.
        StartCoroutine(Set3DView());
    }
    IEnumerator Set3DView()
    {
        yield return new WaitForEndOfFrame();
        SViewManage.instance.SetView(SViewManage.view.D3);
    }
    #endregion

    #region trigger

    public override void OnTriggerClicked(ClickedEventArgs e)
    {
        base.OnTriggerClicked(e);
        if (s_pSelectObject)
        {
            s_pSelectObject.SendMessage("OnHandClickTrigger", e, SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void OnTriggerUnclicked(ClickedEventArgs e)
    {
        base.OnTriggerUnclicked(e);
        Debuger.Log("UnClick Trigger flags : " + e.flags);

    }
    #endregion

    #region grip
    public override void OnGripped(ClickedEventArgs e)
    {
        base.OnGripped(e);
        // The grab goes ahead only while this hand holds nothing (a held piece hangs on the hand); the
        // original parent, which is null for a piece at the scene's root, is stored so the release can restore it.
        if (s_pSelectObject && s_pSelectObject.transform.parent != transform && s_pSelectObject.tag == "FurnitureShow")//抓取家具
        {
            s_pFurnitureParent = s_pSelectObject.transform.parent;
            s_pSelectObject.transform.SetParent(transform);
            Rigidbody rig = s_pSelectObject.GetComponent<Rigidbody>();
            if (rig)
            {
                // The Rigidbody is removed at once so physics does not pull the held piece away
                // from the hand; a fresh one is added on release.
                DestroyImmediate(rig);
            }
        }
    }

    public override void OnUngripped(ClickedEventArgs e)
    {
        base.OnUngripped(e);
        if (s_pSelectObject && s_pSelectObject.transform.parent == transform && s_pSelectObject.tag == "FurnitureShow")
        {
            // Position at release; one frame later, the change from this point sets the throw's
            // direction and strength.
            s_vPrePostion = s_pSelectObject.transform.position;
            StartCoroutine("ThrowObject");
        }
    }

    IEnumerator ThrowObject()
    {
        yield return null;
        // A piece that was at the scene root goes back to the root, since the saved parent is null
        // in that case.
        s_pSelectObject.transform.SetParent(s_pFurnitureParent);
        s_pFurnitureParent = null;
       
        if(s_pSelectObject != null)
        {
            Rigidbody rig = s_pSelectObject.AddComponent<Rigidbody>();
            if (rig)
            {
                rig.mass = 1;
                rig.drag = 0;
                // The force is the displacement over that frame times 5000 on a mass of 1, e.g.
                // moving 0.01 units gives a force of 50 along that motion.
                rig.AddForce((s_pSelectObject.transform.position - s_vPrePostion)* 5000);
            }
        }
    }
    #endregion

    /// <summary>
    /// 更新碰撞检测对象
    /// </summary>
    private void UpdateSelectGameObject()
    {
        // Nothing is re-selected while the held object hangs on this hand.
        if(s_pSelectObject && s_pSelectObject.transform.parent == transform)
        {
            return;
        }
        Ray ray = new Ray(transform.position, transform.forward);//射线
        RaycastHit rayInfo;
        bool result = Physics.Raycast(ray, out rayInfo);
        GameObject curSelect;
        // A hit farther away than the laser pointer's reported distance counts as no target.
        if (!result || m_pViviUILaserPointer.GetDistance() < rayInfo.distance)
        {
            curSelect = null;
        }
        else
        {
            curSelect = rayInfo.transform.gameObject;
        }
        if (curSelect != s_pSelectObject)
        {
            // Enter and exit messages and the pulse go out only when the controller state can be
            // read, but the selection is updated either way; the new object hears enter before the
            // old one hears exit.
            if(OpenVR.System != null && OpenVR.System.GetControllerState(controllerIndex, ref controllerState))
            {
                ClickedEventArgs e;//按键信息
                e.controllerIndex = controllerIndex;
                e.flags = (uint)controllerState.ulButtonPressed;
                e.padX = controllerState.rAxis0.x;
                e.padY = controllerState.rAxis0.y;
                if(curSelect != null)
                {
                    curSelect.SendMessage("OnHandEnterHandler", e, SendMessageOptions.DontRequireReceiver);
                    if(curSelect.GetComponent<Furniture>())
                    {
                        var device = SteamVR_Controller.Input((int)controllerIndex);
                        // The pulse lasts 1000 microseconds, on the touchpad axis.
                        device.TriggerHapticPulse(1000, EVRButtonId.k_EButton_Axis0);
                    }
                }
                
                if (s_pSelectObject != null)
                {
                    s_pSelectObject.SendMessage("OnHandExitHandler", e, SendMessageOptions.DontRequireReceiver);
                }
            }

            s_pSelectObject = curSelect;
        }
    }
}
