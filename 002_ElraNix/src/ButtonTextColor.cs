/*
 * Recolours a Text to follow pointer input. Start applies the normal colour, a press applies the
 * pressed colour, and a completed click applies the click colour. The click colour then stays,
 * because nothing here sets the normal colour again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 修改Button文字的Color
/// </summary>
public class ButtonTextColor : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    [SerializeField]
    private Text u_txtText;

    [SerializeField]
    private Color m_NomalColor = Color.white;
    [SerializeField]
    private Color m_ClickColor = Color.white;
    [SerializeField]
    private Color m_PressedColor = Color.white;

    private bool m_bIsClick = false;

    void Start()
    {
        u_txtText.color = m_NomalColor;
        m_bIsClick = false;
    }

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        m_bIsClick = true;

        u_txtText.color = m_ClickColor;
    }

    #endregion

    #region IPointerDownHandler implementation

    /// <summary>
    /// A press released off the object raises no click, so the text keeps the pressed colour.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        u_txtText.color = m_PressedColor;
    }

    #endregion
}
