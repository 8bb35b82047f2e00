/*
 * Switches a payment list view between two tabs, balance details and recharge history, each owning
 * a button, a panel and a list object. Choosing a tab recolours both buttons through their
 * GradientColor, activates that tab's panel and list, asks its list's UIInterface to loadData(0),
 * and hides the other tab. Start opens the balance tab and then wires both buttons; OnEnable
 * reopens it on later activations.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class PayListPanelManager : MonoBehaviour
    {
        [SerializeField]
        private Button m_BalanceDetailBtn;
        [SerializeField]
        private Button m_RechargeHistoryBtn;
        [SerializeField]
        private Color m_SelectedUpColor;
        [SerializeField]
        private Color m_SelectedDownColor;
        [SerializeField]
        private Color m_UnSelectedUpColor;
        [SerializeField]
        private Color m_UnSelectedDownColor;
        [SerializeField]
        private GameObject m_BalanceListObj;
        [SerializeField]
        private GameObject m_BalancePanelObj;
        [SerializeField]
        private GameObject m_RechargeListObj;
        [SerializeField]
        private GameObject m_RechargePanelObj;
        /// <summary>
        /// Set in Start. Unity runs OnEnable before Start on first activation, so this flag keeps
        /// the first balance load in Start alone; every later re-activation resets to the balance
        /// tab.
        /// </summary>
        private bool isStart = false;
        private void OnClickBalanceDetailBtn()
        {
            SetButtonSelected(m_BalanceDetailBtn);
            m_BalancePanelObj.SetActive(true);
            m_BalanceListObj.SetActive(true);
            // The list object must carry a UIInterface, since the GetComponent result is used
            // unchecked; it is activated on the line above so the component is live when it loads.
            m_BalanceListObj.GetComponent<UIInterface>().loadData(0);
            SetButtonUnSelected(m_RechargeHistoryBtn);
            m_RechargePanelObj.SetActive(false);
            m_RechargeListObj.SetActive(false);
        }

        private void OnClickRechargeHistoryBtn()
        {
            SetButtonSelected(m_RechargeHistoryBtn);
            m_RechargePanelObj.SetActive(true);
            m_RechargeListObj.SetActive(true);
            m_RechargeListObj.GetComponent<UIInterface>().loadData(0);
            SetButtonUnSelected(m_BalanceDetailBtn);
            m_BalancePanelObj.SetActive(false);
            m_BalanceListObj.SetActive(false);
        }

        /// <summary>
        /// Toggling GradientColor off and on after the colour change makes it reapply. A button
        /// without one only logs an error, so the panels still switch but that button keeps its
        /// colours.
        /// </summary>
        private void SetButtonSelected(Button _btn)
        {
            var grad = _btn.gameObject.GetComponent<UiEffect.GradientColor>();
            if (grad == null)
            {
                Debuger.LogError("Do not have GradientColor on Button : " + _btn.gameObject.name);
                return;
            }
            grad.enabled = false;
            grad.colorTop = m_SelectedUpColor;
            grad.colorBottom = m_SelectedDownColor;
            grad.enabled = true;
        }

        private void SetButtonUnSelected(Button _btn)
        {
            var grad = _btn.gameObject.GetComponent<UiEffect.GradientColor>();
            if (grad == null)
            {
                Debuger.LogError("Do not have GradientColor on Button : " + _btn.gameObject.name);
                return;
            }
            grad.enabled = false;
            grad.colorTop = m_UnSelectedUpColor;
            grad.colorBottom = m_UnSelectedDownColor;
            grad.enabled = true;
        }
        void Start()
        {
            isStart = true;
            // Called directly, before the listeners exist, so the first selection does not depend
            // on a click.
            OnClickBalanceDetailBtn();
            m_BalanceDetailBtn.onClick.AddListener(OnClickBalanceDetailBtn);
            m_RechargeHistoryBtn.onClick.AddListener(OnClickRechargeHistoryBtn);
        }

        void OnEnable()
        {
            if(isStart)
                OnClickBalanceDetailBtn();
        }
    }
}
