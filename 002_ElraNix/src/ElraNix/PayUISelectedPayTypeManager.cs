/*
 * Lets the user pick Alipay or WeChat Pay: each button paints its own image's contour in the
 * selected colour, restores the previously selected one, and writes the matching PayType into the
 * linked GalbevelPayUI. Nothing is highlighted until the first click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class PayUISelectedPayTypeManager : MonoBehaviour
    {
        [SerializeField]
        private Color m_UnSelectedContourColor;
        [SerializeField]
        private Color m_SelectedContourColor;
        [SerializeField]
        private Image m_AlipayImage;
        [SerializeField]
        private Image m_WechatPayImage;
        [SerializeField]
        private Button m_AlipayButton;
        [SerializeField]
        private Button m_WechatButton;
        [SerializeField]
        private GalbevelPayUI m_GalbevelPayUI;
        /// <summary>
        /// Image last painted as selected. It is null until the first click, so that click has
        /// nothing to restore; clicking the same option twice resets it and then reapplies the
        /// selected colour.
        /// </summary>
        private Image m_CurrentImage = null;
        void Start()
        {
            m_AlipayButton.onClick.AddListener(OnClickAlipayButton);
            m_WechatButton.onClick.AddListener(OnClickWechatButton);
        }

        void Update()
        {

        }

        void OnClickAlipayButton()
        {
            if (m_CurrentImage != null)
                m_CurrentImage.color = m_UnSelectedContourColor;
            m_CurrentImage = m_AlipayImage;
            m_CurrentImage.color = m_SelectedContourColor;
            m_GalbevelPayUI.m_PayType = PayType.Alipay;
        }

        void OnClickWechatButton()
        {
            if (m_CurrentImage != null)
                m_CurrentImage.color = m_UnSelectedContourColor;
            m_CurrentImage = m_WechatPayImage;
            m_CurrentImage.color = m_SelectedContourColor;
            m_GalbevelPayUI.m_PayType = PayType.Wechatpay;
        }
    }
}
