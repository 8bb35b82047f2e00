/*
 * Switches the left panel between a design list and a mall list. Each tab button recolors both
 * tabs' image and text with the selected or unselected color, shows its own list panel and hides
 * the other. Start wires the two buttons and loads page 0 of the design list but selects no tab,
 * so the first visible state comes from the scene. GotoViewMode forces the design tab and disables
 * the mall button until GotoDesignMode turns it back on.
 */
using UnityEngine;
using ElraNix.DataNotConfuser;
using UnityEngine.UI;

namespace ElraNix
{
    public class LeftPanelManager : UIInterface
    {
        [SerializeField]
        private Button m_DesignBtn;

        [SerializeField]
        private Button m_MallBtn;

        [SerializeField]
        private Color m_SelectedColor;

        [SerializeField]
        private Color m_UnSelectedColor;


        [SerializeField]
        private Image m_DesignImage;

        [SerializeField]
        private Text m_DesignText;

        [SerializeField]
        private Image m_MallImage;

        [SerializeField]
        private Text m_MallText;

        [SerializeField]
        private GameObject mDesignListPanel;

        [SerializeField]
        private GameObject mMallListPanel;

        [SerializeField]
        private UIInterface mDesignListUI;

        [SerializeField]
        private UIInterface mMallListUI;

        #region Basic Method

        public override void setUIData(UIData _data)
        {
        }
        #endregion

        #region Unity Callback

        void Start()
        {
            //初始化
            m_DesignBtn.onClick.AddListener(ActiveDesignPanel);
            m_MallBtn.onClick.AddListener(ActiveMallPanel);

            //加载数据
            mDesignListUI.loadData(0);
        }

        // Update is called once per frame
        void Update()
        {
        }
        #endregion


        private void ActiveDesignPanel()
        {
            Debuger.Log("ActiveDesignPanel!!!");
            m_DesignImage.color = m_SelectedColor;
            m_DesignText.color = m_SelectedColor;
            m_MallImage.color = m_UnSelectedColor;
            m_MallText.color = m_UnSelectedColor;
            mDesignListPanel.SetActive(true);
            mMallListPanel.SetActive(false);
            // Any open BigHouseInfoView is destroyed on each switch, and then unused assets are
            // unloaded so the ones it left unreferenced can be freed.
            PelteVio.GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView");

            Resources.UnloadUnusedAssets();
        }

        private void ActiveMallPanel()
        {
            m_DesignImage.color = m_UnSelectedColor;
            m_DesignText.color = m_UnSelectedColor;
            m_MallImage.color = m_SelectedColor;
            m_MallText.color = m_SelectedColor;
            mMallListPanel.SetActive(true);
            mDesignListPanel.SetActive(false);
            PelteVio.GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView");

            Resources.UnloadUnusedAssets();
        }


        public void GotoViewMode()
        {
            ActiveDesignPanel();
            // Disabling the Button component stops it reacting to clicks while its object stays
            // visible.
            m_MallBtn.enabled = false;
        }

        public void GotoDesignMode()
        {
            m_MallBtn.enabled = true;
        }
    }
}
