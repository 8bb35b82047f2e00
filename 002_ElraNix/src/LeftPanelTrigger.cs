/*
 * Slides the left menu with a tween when a hand enters or leaves a trigger area, only while
 * mIsTriggerWork is on. Entering plays the tween backwards. Leaving plays it forward unless the
 * mouse is still over m_pImage. Setting mIsTriggerWork also shows or hides m_pImage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 为了单手操作显示左边菜单
/// </summary>
public class LeftPanelTrigger : MonoBehaviour
{
    [SerializeField]
    private DOTweenAnimation mDoTweenAnimation;
    private bool m_bIsTriggerWork=false;
    /// <summary>
    /// The setter keeps m_pImage's visibility in step with the flag.
    /// </summary>
    public bool mIsTriggerWork { get { return m_bIsTriggerWork; } set { m_bIsTriggerWork = value; if (m_bIsTriggerWork) { m_pImage.gameObject.SetActive(true); } else { m_pImage.gameObject.SetActive(false); } } }

    [SerializeField]
    private Image m_pImage;
    /// <summary>
    /// Reused buffer for GetWorldCorners, so no array is allocated per check.
    /// </summary>
    private Vector3[] corners = new Vector3[4];

    public void Start()
    {
        m_pImage.gameObject.SetActive(false);
    }

    public void OnHandEnterHandler()
    {
        if (mIsTriggerWork)
        {
            mDoTweenAnimation.DOPlayBackwards();
        }
    }

    public void OnHandExitHandler()
    {
        if (mIsTriggerWork)
        {
            if (!CheckMousePositionInImage())
            {
                mDoTweenAnimation.DOPlayForward();
            }
        }
    }

    private bool CheckMousePositionInImage()
    {
        m_pImage.rectTransform.GetWorldCorners(corners);
        // Corner 0 is bottom-left and corner 2 is top-right. This matches Input.mousePosition only
        // when those world corners are screen pixels, as on a Screen Space Overlay canvas.
        Rect rect = new Rect(corners[0], corners[2] - corners[0]);
        return rect.Contains(Input.mousePosition);
    }
}
