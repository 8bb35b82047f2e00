using UnityEngine;
using UnityEngine.UI;
using PelteVio;
using MaterialUI;
using System.Collections.Generic;
using ElraNix.DataNotConfuser;
using ElraNix;
using UnityEngine.SceneManagement;

namespace ElraNix
{
    /// <summary>
    /// Virtual room main U.
    /// </summary>
    public class VRRoomMainUI2 : UIInterface
    {
        /// <summary>
        /// Set in Awake; StaticQuitLogin reaches the screen through it.
        /// </summary>
        public static VRRoomMainUI2 instance;
        [SerializeField]
        Button m_HelpButton;
        [SerializeField]
        Button m_ReturnButton;
        [SerializeField]
        Button m_RefreshButton;
        [SerializeField]
        Button m_ClearButton;
        [SerializeField]
        Button m_SaveButton;
        [SerializeField]
        Button m_Finish;
        [SerializeField]
        GameObject m_pTitleUIView;
        //Data
        public LoginData data;

        /// <summary>
        /// FAKE UI for Search UI
        /// </summary>
        [SerializeField]
        private GameObject mFirstSearchUI;
        /// <summary>
        /// FAKE UI for Search UI
        /// </summary>
        [SerializeField]
        private GameObject mSecondSearchUI;
        /// <summary>
        /// FAKE UI for Search UI
        /// </summary>
        [SerializeField]
        private GameObject mSearchResultUI;
        [SerializeField]
        private GameObject mFeedbackUI;

        //Mode Interface
        private InterfaceMode mInterfaceMode = InterfaceMode.ViewMode;

        /// <summary>
        /// UI Mamager, Delete, Flip, Rotate, Copy, etc
        /// </summary>
        [SerializeField]
        private GameObject mViewManager;
        /// <summary>
        /// Set Main Right UI BackGround, Disable it while it is design mode;
        /// </summary>
        [SerializeField]
        private Image mRightMainPartBG;
        /// <summary>
        /// Show While it's Design Mode
        /// </summary>
        [SerializeField]
        private List<GameObject> mDesignModeGameObjects;

        [SerializeField]
        private Image mLeftPanelTriggerImage;
        [SerializeField]
        private DG.Tweening.DOTweenAnimation mLeftPanelAnimation;
        [SerializeField]
        private LeftPanelTrigger mLeftPanelTrigger;
        [SerializeField]
        private LeftPanelManager mLeftPanelManager;

        #region 资料传入录入楼层信息

        public UIInterface m_CurrentUIInterface;
        [SerializeField]
        MaterialDropdown m_ConfigDropDown;

        [SerializeField]
        private HouseDetailPanel2 mHouseDetailPanel2;

        #endregion

        #region 左导航按钮

        public CategoryView_layer2 m_pCategoryView_layer2;

        #endregion
        #region Mono

        /// <summary>
        /// 肯定执行的部分，不经任何检查与判断
        /// </summary>
        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            // Only the return button is wired here; the others are left to the scene.
            m_ReturnButton.onClick.AddListener(OnClickReturnButton);
        }
        #endregion Mono

        #region UIBasic
        /// <summary>
        /// Only LoginData is accepted; other data types are ignored.
        /// </summary>
        public override void setUIData(UIData _data)
        {
            if (_data is LoginData)
            {
                data = _data as LoginData;
                InitUI();
                InitTitleUI(data);
            }
        }

        public void RefreshUnReadMsgNumber()
        {

        }

        /// <summary>
        /// Back steps one level at a time: close feedback first, then in design mode confirm
        /// leaving without saving, otherwise step the search from results to the second page to the
        /// first.
        /// </summary>
        void OnClickReturnButton()
        {
            if (mFeedbackUI.activeSelf)
            {
                mFeedbackUI.SetActive(false);
                return;
            }
            if (mInterfaceMode == InterfaceMode.DesignMode)
            {
                DialogManager.ShowAlert("亲，确定直接退出设计，不进行保存么？",
                    ()=> { }, "取消",
                    "返回", MaterialIconHelper.GetIcon(MaterialIconEnum.INFO_OUTLINE),
                    () => { UIManager.instance.GotoMainPage(); }, "退出设计");
            }
            else
            {
                if (mSearchResultUI.activeSelf)
                {
                    mSecondSearchUI.SetActive(true);
                    mSearchResultUI.SetActive(false);
                }
                else if(mSecondSearchUI.activeSelf)
                {
                    mFirstSearchUI.SetActive(true);
                    mSecondSearchUI.SetActive(false);

                }
            }
        }

        //当该VRRoomMainUI2组建被隐藏时
        //1.将搜索界面回复至首次搜索
        //2.将FavorPanelManager的组建隐藏
        public void OnDisable()
        {
            // Leaves the search on its first page so the screen reopens there.
            mFirstSearchUI.SetActive(true);
            mSearchResultUI.SetActive(false);
            mSecondSearchUI.SetActive(false);
            if (FavorPanelManager.instance != null)
                FavorPanelManager.instance.gameObject.SetActive(false);
        }

        #endregion

        #region Design Mode
        //Set and reflect the current design mode
        public InterfaceMode MInterfaceMode
        {
            get
            {
                return mInterfaceMode;
            }

            // The mode's UI is applied before the field is stored; any value other than ViewMode
            // is treated as DesignMode.
            set
            {
                switch (value)
                {
                    case InterfaceMode.ViewMode:
                        GoToViewMode();

                        if (mViewManager != null)
                            mViewManager.SetActive(false);
                        if (mRightMainPartBG != null)
                            mRightMainPartBG.enabled = true;
                        for (int i = 0, iCount = mDesignModeGameObjects.Count; i < iCount; ++i)
                        {
                            mDesignModeGameObjects[i].SetActive(false);
                        }
                        break;
                    case InterfaceMode.DesignMode:
                    default:
                        GoToDesignMode();
                        if (mViewManager != null)
                            mViewManager.SetActive(true);
                        if (mRightMainPartBG != null)
                            mRightMainPartBG.enabled = false;
                        for (int i = 0, iCount = mDesignModeGameObjects.Count; i < iCount; ++i)
                        {
                            mDesignModeGameObjects[i].SetActive(true);
                        }
                        break;
                }

                mInterfaceMode = value;
            }
        }

        private void GoToViewMode()
        {
            mLeftPanelTriggerImage.enabled = false;
            // A near-zero duration makes the left panel close almost instantly when leaving design
            // mode.
            mLeftPanelAnimation.duration = 0.01f;
            mLeftPanelAnimation.DOPlayBackwards();
            mLeftPanelTrigger.mIsTriggerWork = false;
            mLeftPanelManager.GotoViewMode();

            // A lower frame rate in view mode; design mode raises it to 60.
            Application.targetFrameRate = 15;
        }

        private void GoToDesignMode()
        {
            mLeftPanelAnimation.enabled = true;
            // Design mode restores the slower slide for the left panel.
            mLeftPanelAnimation.duration = 0.4f;
            mLeftPanelTriggerImage.enabled = true;
            mLeftPanelTrigger.mIsTriggerWork = true;
            mLeftPanelManager.GotoDesignMode();

            Application.targetFrameRate = 60;
        }

        #endregion

        public void InitTitleUI(LoginData _data)
        {
            m_pTitleUIView.SetActive(true);
            var tempTitleUI = m_pTitleUIView.GetComponent<TitleUIView>();
            if (tempTitleUI != null)
            {
                tempTitleUI.SetUserData(_data);
            }
        }

        public override void InitUI()
        {
        }

        #region 户型结构算法设计

        /// <summary>
        /// Sets the current user interface.
        /// </summary>
        /// <param name="_interface">Interface.</param>
        public void SetCurrentUIInterface(UIInterface _interface)
        {
            m_CurrentUIInterface = _interface;
        }


        /// <summary>
        /// Refreshs the user interface.
        /// </summary>
        public override void refreshUI()
        {
            Debuger.Log("RefreshUI, VRRoomMainUI!");
            if (m_CurrentUIInterface != null)
            {
                m_CurrentUIInterface.refreshUI();
            }
        }

        /// <summary>
        /// Raises the select user config button event.
        /// </summary>
        public void OnSelectConfigButton(int _confint)
        {
            Debuger.LogError("Select Button : " + _confint);
            Debuger.LogError("Select m_ConfigDropDown.currentlySelected : " + m_ConfigDropDown.currentlySelected);

            // Options by index: 0 profile, 1 upgrade, 2 feedback, 3 site, 4 about, 5 clear cache,
            // 6 log out.
            if (m_ConfigDropDown.currentlySelected == 2)
            {
                mFeedbackUI.SetActive(true);
            }
            else if (m_ConfigDropDown.currentlySelected == 0)
            {
                //进入个人信息编辑界面
                GameObject tempSet = GalbevelUIManager.Instance.LoadUI("MyInfoUI", UIManager.instance.m_pMainCanvas.transform);

                if (tempSet != null)
                {
                    tempSet.SetActive(true);
                }

            }
            else if (m_ConfigDropDown.currentlySelected == 1)
            {
                //进入升级页面
                Debuger.Log("进入升级页面！");
                GalbevelUIManager.Instance.LoadUI("UpdateBG", UIManager.instance.m_pMainCanvas.transform);
            }
            else if (m_ConfigDropDown.currentlySelected == 3)
            {
                //进入官网
                Application.OpenURL("http://mall.shop.example");
            }
            else if (m_ConfigDropDown.currentlySelected == 4)
            {
                //进入关于我们
                GameObject tempSet = GalbevelUIManager.Instance.LoadUI("AboutUI", UIManager.instance.m_pMainCanvas.transform);

                if (tempSet != null)
                {
                    tempSet.SetActive(true);
                }
            }
            else if (m_ConfigDropDown.currentlySelected == 5)
            {
                //清楚下载的3d物体缓存
                float tempBefore = Caching.spaceOccupied;

                //Show Notice
                float tempSpaceNumber = tempBefore / (float)(1000 * 1000);
                string tempText = "已经清除缓存" + tempSpaceNumber.ToString("F2") + "M";

                GameObject tempgameObj = GalbevelUIManager.Instance.LoadUI("NoticePrefab", UIManager.instance.m_pMainCanvas.transform);
                tempgameObj.SetActive(true);
                GalbevelNotice tempGalbevelNotice = tempgameObj.GetComponent<GalbevelNotice>();
                if (tempGalbevelNotice == null)
                    tempgameObj.SetActive(false);
                else
                {
                    tempGalbevelNotice.SetNoticesText(tempText);
                    // The notice is destroyed after one second.
                    GalbevelUIManager.Instance.DestoryUI("NoticePrefab", 1.0f);
                }

                UnityEngine.Caching.CleanCache();

                if (HouseDetailPanel2.instance != null)
                {
                    // Clears the detail panel's download state, since cached downloads are gone.
                    HouseDetailPanel2.instance.resetDownloadState();
                }

            }
            else if (m_ConfigDropDown.currentlySelected == 6)
            {
                //退出登录
                QuitLogin();
            }

            //通过变换初始值，来使其再次选择同样值的时候能够触发事件
            //否则再次选择同样值时，下拉框默认不会触发选择事件
            m_ConfigDropDown.currentlySelected = -1;
        }
        /// <summary>
        /// 退出登录
        /// </summary>
        public void QuitLogin()
        {
            UIManager.instance.LogInPage.SetActive(true);
            UIManager.instance.MainUIPage.SetActive(false);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public static void StaticQuitLogin()
        {
            #region UIDisable
            // Hides the main page and shows login; then, if the screen was in design mode, loads
            // the "empty" scene.
            if (instance != null)
            {
                instance.QuitLogin();
            }
            #endregion

            #region ModelMod:EditMode
            // Checked after QuitLogin, which leaves the mode unchanged.
            if (instance != null && instance.MInterfaceMode == InterfaceMode.DesignMode)
            {
                SceneManager.LoadScene("empty");
            }
            #endregion

        }

        /// <summary>
        /// Opens the house detail panel2.
        /// </summary>
        /// <param name="_id">_id.</param>
        /// <param name="_type">_type</param>
        public void OpenHouseDetailPanel2(string _id, int _type = 1)
        {
            // _type defaults to 1 and is passed through unchanged.
            if (mHouseDetailPanel2 != null)
            {
                mHouseDetailPanel2.loadDataById(_id, _type);
            }
            else
            {
                Debuger.LogError("HouseDetailPanel2 Instance is Not Exist");
            }
        }


        #endregion
    }
}
