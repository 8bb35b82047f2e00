/*
 * Drives the main screen after login: setUIData takes a LoginData, fills in the avatar, level and
 * nickname, and resets the panels so only the house list shows. The refresh button forwards to
 * whichever detail panel is open, and otherwise to the interface last registered through
 * SetCurrentUIInterface. The settings dropdown opens the pay, profile, update or about panels,
 * opens the shopping page in the browser, or logs out. Logging out swaps the login and main pages
 * held by UIManager. A static instance set in Awake lets other code reach the most recently awoken
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ElraNix.DataNotConfuser;
using MaterialUI;
using UnityEngine.SceneManagement;

namespace ElraNix
{
    //主进入界面
    public class VRRoomMainUI : UIInterface
    {
        public static VRRoomMainUI instance;
        public LoginData data;

        [SerializeField]
        private UISelectedState initUIState;
        [SerializeField]
        private Button m_RefreshButton;
        [SerializeField]
        private Image userIcon;//用户头像
        [SerializeField]
        private Text levelText;//用户等级
        [SerializeField]
        private Text nickNameText;//用户昵称

        public HomeDetailsUI m_HomeDetailsUI; //首页中的详情界面
        public ProductDetailsUI m_ProductDetailsUI;//商品的详情界面
        [SerializeField]
        private GameObject m_DesignListUI; //个人方案列表界面
        [SerializeField]
        private GameObject m_MyFavorListUI; //收藏列表界面
        [SerializeField]
        private GameObject m_HouseListUI;   //房间列表界面
        [SerializeField]
        private GameObject m_WorkListUI;    //课题详情界面
        [SerializeField]
        private GameObject m_HouseDetailsUI;//房间布局界面
        [SerializeField]
        private GameObject m_PayPageUI;//支付界面
        public UIInterface m_CurrentUIInterface; //当前界面
        [SerializeField]
        private MaterialDropdown m_ConfigDropDown; //主页面配置
        [SerializeField]
        private GameObject m_MyInfoUI;//我的信息
        [SerializeField]
        private GameObject m_AboutUSUI;//关于我们界面
        [SerializeField]
        private GameObject m_UpdateUI;


        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            m_RefreshButton.onClick.AddListener(refreshUI); //刷新按钮点击
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="_data"></param>
        public override void setUIData(UIData _data)
        {
            // Any other UIData type is ignored and the screen stays as it was.
            if (_data is LoginData)
            {
                data = _data as LoginData;
                setUserData();
                InitUI();
                initUIState.setSelectedState(true);
            }
        }

        /// <summary>
        /// 设置用户数据
        /// </summary>
        private void setUserData()
        {
            if (data != null)
            {
                ImageLoader imageLoader = userIcon.GetComponent<ImageLoader>();
                if (imageLoader == null)
                    imageLoader = userIcon.GetAddComponent<ImageLoader>();
                // A null headimg loads no picture at all; a blank one falls back to default_img,
                // which goes through a different URL builder than the avatar.
                if (data.data.headimg != null)
                {
                    if (!data.data.headimg.Trim().Equals(string.Empty))
                    {
                        Debuger.LogError("head_img: " + UrlManager.GetMallImageUrl(data.data.headimg));
                        imageLoader.loadImage(UrlManager.GetMallImageUrl(data.data.headimg));
                    }
                    else if (data.data.default_img != null && !data.data.default_img.Trim().Equals(string.Empty))
                    {
                        imageLoader.loadImage(UrlManager.GetImageUrl(data.data.default_img));
                    }
                }

                // Level and nickname are set even when no picture could be loaded.
                levelText.text = data.data.user_rank; //等级
                nickNameText.text = data.data.user_name; //昵称
            }
        }


        /// <summary>
        /// 初始化界面
        /// </summary>
        public override void InitUI()
        {
            // Only the house list is shown; the house details, pay, profile, about and update
            // panels keep whatever state they had.
            m_HouseListUI.SetActive(true);
            m_HomeDetailsUI.gameObject.SetActive(false);
            m_ProductDetailsUI.gameObject.SetActive(false);
            m_DesignListUI.SetActive(false);
            m_MyFavorListUI.SetActive(false);
            m_WorkListUI.SetActive(false);
        }

        public void SetCurrentUIInterface(UIInterface _interface)
        {
            m_CurrentUIInterface = _interface;
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        public override void refreshUI()
        {
            Debuger.Log("RefreshUI, VRRoomMainUI!");
            // The order of priority is home details, then product details, then the registered
            // interface; with no panel open and nothing registered, nothing refreshes.
            if (m_HomeDetailsUI.gameObject.activeSelf)
            {
                m_HomeDetailsUI.refreshUI();
            }
            else if (m_ProductDetailsUI.gameObject.activeSelf)
            {
                m_ProductDetailsUI.refreshUI();
            } 
            else if (m_CurrentUIInterface != null)
            {
                m_CurrentUIInterface.refreshUI();
            }
        }

        public void OnSelectConfigButton(int _confint)
        {
            // The parameter is only logged; the branch is chosen from the dropdown's
            // currentlySelected index, and indices outside 0 to 5 do nothing.
            Debuger.LogError("Select Button : " + _confint);
            Debuger.LogError("Select m_ConfigDropDown.currentlySelected : " + m_ConfigDropDown.currentlySelected);
            if (m_ConfigDropDown.currentlySelected == 2)//支付
            {
                m_PayPageUI.SetActive(true);
            }
            else if (m_ConfigDropDown.currentlySelected == 0)//我的信息
            {
                m_MyInfoUI.SetActive(true);
            }
            else if (m_ConfigDropDown.currentlySelected == 1)//版本升级
            {
                Debuger.Log("进入升级页面！");
                this.GotoUpdateUI();
            }
            else if (m_ConfigDropDown.currentlySelected == 3)//在线购物
            {
                Application.OpenURL("http://mall.shop.example");
            }
            else if (m_ConfigDropDown.currentlySelected == 4)//关于我们
            {
                m_AboutUSUI.SetActive(true);
            }
            else if (m_ConfigDropDown.currentlySelected == 5)//退出登录
            {
                QuitLogin();
            }
            // Resetting to -1 after every pick leaves the dropdown with no item chosen.
            m_ConfigDropDown.currentlySelected = -1;
        }

        
        private void GotoUpdateUI()
        {
            // Unity's object truth test skips the call when no update panel is assigned or it has
            // been destroyed.
            if(m_UpdateUI)
            {
                m_UpdateUI.SetActive(true);
            }
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public void QuitLogin()
        {
            // Logout only swaps the UIManager pages and hides the pay panel; the stored LoginData
            // and the profile fields are kept.
            UIManager.instance.LogInPage.SetActive(true);
            UIManager.instance.MainUIPage.SetActive(false);
            m_PayPageUI.SetActive(false);
        }

        /// <summary>
        /// Acts on VRRoomMainUI2.instance rather than this class's instance. In design mode it
        /// first loads the scene named empty, then calls that instance's QuitLogin; with no
        /// instance it does nothing.
        /// </summary>
        public static void StaticQuitLogin()
        {
            if (VRRoomMainUI2.instance != null && VRRoomMainUI2.instance.MInterfaceMode == InterfaceMode.DesignMode)
            {
                SceneManager.LoadScene("empty");
            }

            if (VRRoomMainUI2.instance != null)
            {
                VRRoomMainUI2.instance.QuitLogin();
            }

        }
    }
}
