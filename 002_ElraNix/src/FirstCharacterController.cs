/*
 * Moves a first-person body driven by a CharacterController from the Horizontal and Vertical input
 * axes. It steers by a separate rotation transform and copies the resulting position to a move
 * transform every frame. The static openFirstCharacterController flag switches movement off for
 * every instance at once, and Init places the body above a point before it falls to the ground.
 */
using UnityEngine;

/// <summary>
/// 用于第一人称操作
/// </summary>
public class FirstCharacterController : MonoBehaviour
{
    public static FirstCharacterController instance;

    public static bool openFirstCharacterController = true;

    [SerializeField]
    private CharacterController m_pCharacterController; //人物移动控制器

    [SerializeField]
    private Transform m_pMoveTransform; //一个用于存储移动数据的对象（人物移动）

    [SerializeField]
    private Transform m_pRoationTransForm; //旋转信息的对象（方向旋转）

    [SerializeField]
    private float m_fMoveSpeedHorizontal = 5f; //移动速度

    [SerializeField]
    private float m_fMoveSpeedVertical = 8f; //跳跃速度

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        m_pMoveTransform.position = transform.position;
        Debuger.Log("考虑初始化第一人称时是否需要做落地处理");
        // A 100-unit downward Move stops at the first collider, which drops the body onto the
        // floor before the move transform is synced.
        m_pCharacterController.Move(Vector3.down * 100);
        m_pMoveTransform.position = transform.position;
    }

    void Update()
    {
        if(openFirstCharacterController)
        {
            UpdateMovePos();
        }
    }

    public void Init()
    {
        Init(Vector3.zero);
    }

    public void Init(Vector3 pos)
    {
        // Height is forced to 10 whatever y was passed in; the 0.1 nudge is small, so the
        // per-frame downward pull in UpdateMovePos brings the body the rest of the way down.
        pos.y = 10;
        transform.position = pos;
        m_pCharacterController.Move(Vector3.down * 0.1f);
        m_pMoveTransform.position = transform.position;
    }

    private void UpdateMovePos()
    {
        // The downward unit is not scaled by deltaTime, so the pull is one unit per frame;
        // horizontal steps are scaled, e.g. speed 5, axis 1 and deltaTime 0.02 give 0.1 units.
        Vector3 moveDir = Vector3.down; //移动方向
        moveDir += m_pRoationTransForm.TransformDirection(Vector3.right) * m_fMoveSpeedHorizontal * Time.deltaTime * Input.GetAxis("Horizontal");
        moveDir += m_pRoationTransForm.TransformDirection(Vector3.forward) * m_fMoveSpeedHorizontal * Time.deltaTime * Input.GetAxis("Vertical");
        m_pCharacterController.Move(moveDir);
        m_pMoveTransform.position = transform.position;
    }
}
