/*
 * Walks the VR rig with the touchpad: touching the pad starts a per-frame loop, and lifting the
 * finger stops it. The loop moves a CharacterController, sized to the headset's height, in the
 * pad's direction relative to where the head faces. It then shifts the rig object by however far
 * the controller actually moved after collisions.
 */
using System.Collections;
using UnityEngine;
using Valve.VR;

public class SHandController_Move : SteamVR_TrackedController
{
    [SerializeField]
    private GameObject m_pMoveObject; //物体移动偏移值
    [SerializeField]
    private CharacterController m_pCharacter; //角色控制器（用于自动落地）
    [SerializeField]
    private GameObject m_pHeadCamera; //头盔相机

    static private bool m_bIsMove; //是否触摸

    static private float m_fNoMoveTime = 0;//没有移动的时间秒

    [SerializeField]
    private readonly float m_fSpeed = 0.5f;

    void Update()
    {
        base.Update();
    }

    #region 触摸板按键
    public override void OnPadTouched(ClickedEventArgs e)
    {
        base.OnPadTouched(e);
        StartCoroutine("Move");
        m_bIsMove = true;
    }


    public override void OnPadUntouched(ClickedEventArgs e)
    {
        base.OnPadUntouched(e);
        StopCoroutine("Move");
        m_bIsMove = false;
    }

    private IEnumerator Move()
    {
        var device = SteamVR_Controller.Input((int)controllerIndex);
        Vector3 disMove = m_pHeadCamera.transform.position;
        // Capsule height equals the head's height in the rig, with the centre half that distance
        // below the head, e.g. head y 1.7 gives height 1.7 and centre -0.85, so the capsule spans
        // from head to floor.
        m_pCharacter.height = m_pHeadCamera.transform.localPosition.y;
        m_pCharacter.center = new Vector3(0, -m_pHeadCamera.transform.localPosition.y * 0.5f, 0);
        m_pCharacter.transform.position = disMove;
        while (true)
        {
            Vector3 prePos = m_pCharacter.transform.position;
            disMove = Vector3.zero;
            disMove += m_pHeadCamera.transform.TransformDirection(Vector3.right) * device.GetAxis(EVRButtonId.k_EButton_Axis0).x * Time.deltaTime;
            disMove += m_pHeadCamera.transform.TransformDirection(Vector3.forward) * device.GetAxis(EVRButtonId.k_EButton_Axis0).y * Time.deltaTime;
            // Dropping the vertical part stops looking up or down from lifting or sinking the rig,
            // though it also shortens steps while the head is tilted.
            disMove.y = 0;
            m_pCharacter.Move(disMove);
            // Applying the collision-resolved displacement rather than disMove keeps the rig out
            // of walls; with the pad at its edge (axis 1), the speed is about one unit per second.
            m_pMoveObject.transform.position += m_pCharacter.transform.position - prePos;
            m_pCharacter.center = new Vector3(0, -m_pHeadCamera.transform.localPosition.y * 0.5f, 0);
            m_pCharacter.height = m_pHeadCamera.transform.localPosition.y;
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion
}
