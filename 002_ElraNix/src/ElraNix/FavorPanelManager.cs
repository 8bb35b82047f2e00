/*
 * Drives a favourites panel with three tabs, design, house and product, each wired to its own
 * button in Start. Opening the panel switches to the design tab unless mIsKeep is set, and closing
 * through the return button clears that flag and hides the panel. Each tab handler marks its own
 * button as selected and shows its own underline, clears the other two, shows the grid it needs
 * and asks its list for page 0. The product tab also strips house data from the views in views.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MaterialUI;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class FavorPanelManager : UIInterface
    {
        [SerializeField]
        private Button mReturnButton;

        [SerializeField]
        private Button mDesignButton;

        [SerializeField]
        private SelectedButtonState mDesignButtonState;

        [SerializeField]
        private Button mHouseButton;

        [SerializeField]
        private SelectedButtonState mHouseButtonState;

        [SerializeField]
        private Button mProductButton;

        [SerializeField]
        private SelectedButtonState mProductButtonState;

        [SerializeField]
        private GameObject mHouseDesignGrid;

        [SerializeField]
        private GameObject mProductGrid;

        [SerializeField]
        private MyFavorDesignListUI2 mMyFavorDesignListUI2;

        [SerializeField]
        private MyFavorHouseListUI2 mMyFavorHouseListUI2;

        [SerializeField]
        private MyFavorProductListUI2 mMyFavorProductListUI2;

        [SerializeField]
        private GameObject mDesignLine;

        [SerializeField]
        private GameObject mHouseLine;

        [SerializeField]
        private GameObject mProductLine;

        [SerializeField]
        private List<BriefDesignInfoView> views = null;



        /// <summary>
        /// When true, re-enabling the panel keeps the current tab instead of jumping back to
        /// design; Return sets it back to false.
        /// </summary>
        private bool mIsKeep = false;  //是否要保持打开状态

        /// <summary>
        /// Set in Awake, so it refers to the panel that woke most recently.
        /// </summary>
        public static FavorPanelManager instance;

        #region Basic Method

        public override void setUIData(UIData _data)
        {
        }

        #endregion

        #region Unity Callback

        private void Awake()
        {
            instance = this;
        }

        void Start()
        {
            Init();
        }

        /// <summary>
        /// Unity can call OnEnable before Start on first activation, so this tab switch can run
        /// before the button listeners exist. It also reloads page 0 each time the panel reappears.
        /// </summary>
        public void OnEnable()
        {
            if (!mIsKeep)
            {
                Debuger.Log("Click DesignButton when OnEnable!!!");
                OnClickDesignButton();
            }
        }

        #endregion

        #region OnClick Button

        /// <summary>
        /// Called only from Start, which Unity runs once per component, so each button gets a
        /// single listener.
        /// </summary>
        private void Init()
        {
            mReturnButton.onClick.AddListener(Return);
            mDesignButton.onClick.AddListener(OnClickDesignButton);
            mHouseButton.onClick.AddListener(OnClickHouseButton);
            mProductButton.onClick.AddListener(OnClickProductButton);
        }

        private void Return()
        {
            mIsKeep = false;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The design and house tabs share one grid, where each shows only its own list, and the
        /// product tab uses its own grid.
        /// </summary>
        private void OnClickDesignButton()
        {
            Debuger.LogError("OnClickDesignButton!");
            if (!mHouseDesignGrid.activeSelf)
            {
                mHouseDesignGrid.SetActive(true);
            }
            if (mProductGrid.activeSelf)
            {
                mProductGrid.SetActive(false);
            }
            mDesignButtonState.Select();
            mHouseButtonState.UnSelected();
            mProductButtonState.UnSelected();
            mDesignLine.SetActive(true);
            mHouseLine.SetActive(false);
            mProductLine.SetActive(false);
            mMyFavorHouseListUI2.gameObject.SetActive(false);
            mMyFavorDesignListUI2.gameObject.SetActive(true);
            // Page 0 is requested on every click, so switching tabs always reloads from the first
            // page.
            mMyFavorDesignListUI2.loadData(0);
        }

        private void OnClickHouseButton()
        {
            Debuger.LogError("OnClickHouseButton!");
            if (!mHouseDesignGrid.activeSelf)
            {
                mHouseDesignGrid.SetActive(true);
            }
            if (mProductGrid.activeSelf)
            {
                mProductGrid.SetActive(false);
            }
            mHouseButtonState.Select();
            mDesignButtonState.UnSelected();
            mProductButtonState.UnSelected();
            mHouseLine.SetActive(true);
            mDesignLine.SetActive(false);
            mProductLine.SetActive(false);
            mMyFavorDesignListUI2.gameObject.SetActive(false);
            mMyFavorHouseListUI2.gameObject.SetActive(true);
            mMyFavorHouseListUI2.loadData(0);
        }

        /// <summary>
        /// This tab switches only the grids and does not toggle the product list object itself; the
        /// list is reloaded from page 0 and the house data in the views is cleared afterwards.
        /// </summary>
        private void OnClickProductButton()
        {
            Debuger.LogError("OnClickProductButton!");
            if (!mProductGrid.activeSelf)
            {
                mProductGrid.SetActive(true);
            }
            if (mHouseDesignGrid.activeSelf)
            {
                mHouseDesignGrid.SetActive(false);
            }
            mProductButtonState.Select();
            mHouseButtonState.UnSelected();
            mDesignButtonState.UnSelected();
            mProductLine.SetActive(true);
            mHouseLine.SetActive(false);
            mDesignLine.SetActive(false);
            mMyFavorProductListUI2.loadData(0);
            RemoveHouseInfo();
        }
        #endregion

        /// <summary>
        /// Clears house data from every view in views and hides their download buttons. Each view
        /// must carry a HouseDesignDownloadState component, because the GetComponent result is used
        /// without a null check. An empty list returns at once.
        /// </summary>
        public void RemoveHouseInfo()
        {
            if (views.Count == 0)
            {
                return;
            }

            for (int j = 0, jmax = views.Count; j < jmax; j++)
            {
                views[j].RemoveHouseBaseData();
                views[j].gameObject.GetComponent<HouseDesignDownloadState>().HideButtons();
            }
        }
    }
}
