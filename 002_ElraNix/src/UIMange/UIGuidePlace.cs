/*
 * At Start, attaches this guide line to the start transform and moves the guide end to a set local
 * position. It then draws a two-point line between them in local space, so the line moves with its
 * parent.
 */
using UnityEngine;

namespace UIMange
{
    [RequireComponent(typeof(LineRenderer))]
    /// <summary>
    /// 修正指导线终点位置\n关掉物体再打开时线会丢失，使用Place（）修正
    /// </summary>
    public class UIGuidePlace : MonoBehaviour
    {
        [SerializeField]
        Transform m_pStartTrans;
        [SerializeField]
        Transform m_pGuide;

        [SerializeField]
        Vector3 m_vPostion;
        void Start()
        {
            Place();
        }


        void Update()
        {

        }
        void Place()
        {
            transform.SetParent(m_pStartTrans);
            transform.localPosition = Vector3.zero;

            m_pGuide.localPosition = m_vPostion;

            LineRenderer line = GetComponent<LineRenderer>();
            // Local space keeps both line points relative to the start transform when it moves.
            line.useWorldSpace = false;
            line.SetPosition(0, Vector3.zero);
            line.SetPosition(1, m_pGuide.localPosition);

        }
    }
}
