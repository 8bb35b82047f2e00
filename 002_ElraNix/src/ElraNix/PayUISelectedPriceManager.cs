/*
 * Lets the user pick a month, season or year price plan. Each button highlights its own contour
 * image, returns the previously highlighted one to the unselected colour, and stores the matching
 * PayPriceType on the shared GalbevelPayUI, which is the only output of this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class PayUISelectedPriceManager : MonoBehaviour
    {
        [SerializeField]
        private Color m_UnSelectedContourColor;
        [SerializeField]
        private Color m_SelectedContourColor;
        [SerializeField]
        private Image m_YearContourImage;
        [SerializeField]
        private Image m_SeasonContourImage;
        [SerializeField]
        private Image m_MonthContourImage;

        [SerializeField]
        private Button m_MonthButton;
        [SerializeField]
        private Button m_SeasonButton;
        [SerializeField]
        private Button m_YearButton;

        [SerializeField]
        private GalbevelPayUI m_GalbevelPayUI;
        /// <summary>
        /// Image currently painted in the selected colour; null until the first click, so the first
        /// handler has nothing to restore. Re-clicking the current plan resets it and then
        /// reapplies the selected colour.
        /// </summary>
        private Image m_CurrentImage = null;

        void Start()
        {
            m_MonthButton.onClick.AddListener(OnClickSelectMonth);
            m_SeasonButton.onClick.AddListener(OnClickSelectSeason);
            m_YearButton.onClick.AddListener(OnClickSelectYear);
        }

        void Update()
        {

        }

        void OnClickSelectMonth()
        {
            if(m_CurrentImage!=null)
                m_CurrentImage.color = m_UnSelectedContourColor;
            m_CurrentImage = m_MonthContourImage;
            m_CurrentImage.color = m_SelectedContourColor;
            // Nothing here sets a starting plan, so until a button is clicked m_PayPriceType keeps
            // whatever value GalbevelPayUI already holds.
            m_GalbevelPayUI.m_PayPriceType = PayPriceType.Month;
        }

        void OnClickSelectSeason()
        {
            if (m_CurrentImage != null)
                m_CurrentImage.color = m_UnSelectedContourColor;
            m_CurrentImage = m_SeasonContourImage;
            m_CurrentImage.color = m_SelectedContourColor;
            m_GalbevelPayUI.m_PayPriceType = PayPriceType.Season;
        }

        void OnClickSelectYear()
        {
            if (m_CurrentImage != null)
                m_CurrentImage.color = m_UnSelectedContourColor;
            m_CurrentImage = m_YearContourImage;
            m_CurrentImage.color = m_SelectedContourColor;
            m_GalbevelPayUI.m_PayPriceType = PayPriceType.Year;
        }
    }
}
