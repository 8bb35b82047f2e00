/*
 * Holds two search filters, area and shi, as groups of buttons whose chosen values live in the
 * static strings mSearchArea and mShiNum, which the house search request reads. Start pairs each
 * button with the string at the same index in its parameter list. On click, a button takes the
 * selected state from the previous one, stores its string and reloads results from page 0 through
 * mSearchResultManager. ReInit and re-enabling both return the groups to their first buttons with
 * empty filters. Re-enabling does this only after Start has run and while no details panel is
 * open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ElraNix
{
    public class HouseSearchComplementPara : MonoBehaviour
    {
        public static HouseSearchComplementPara Instance;

        [SerializeField]
        private HouseSearchResultManager mSearchResultManager;

        [SerializeField]
        private GameObject mHouseDetailsPanel2;

        [SerializeField]
        private List<Button> mAreaButtonList;

        [SerializeField]
        private List<string> mAreaParaList;

        [SerializeField]
        private Button mCurrentAreaButton;

        [SerializeField]
        private List<Button> mShiButtonList;

        [SerializeField]
        private List<string> mShiParaList;

        [SerializeField]
        private Button mCurrentShiButton;

        /// <summary>
        /// Set in Start. OnEnable checks it because Unity calls OnEnable before Start on first
        /// activation, so the reset there only happens on later re-enables.
        /// </summary>
        private bool mIsStart = false;  //是否已经开始

        /// <summary>
        /// Static so the search request can read the current filter without a reference to this
        /// component; empty after every reset.
        /// </summary>
        public static string mSearchArea = string.Empty;
        public static string mShiNum = string.Empty;

        /// <summary>
        /// Cleared by ReInit along with the other two filters, but OnEnable leaves it untouched.
        /// </summary>
        public static string m_sSearchAreaID = string.Empty;

        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
            if (mIsStart)
            {
                // Skipping the reset while the details panel is open keeps the current filters and
                // selected buttons as they were.
                if (!UIManager.instance.mIsDetailsPanelOpen)
                {
                    mShiNum = string.Empty;
                    mSearchArea = string.Empty;
                    SetButtonUnSelected(mCurrentAreaButton);
                    // After a reset, the first button of each list is the selected one, so neither
                    // list may be empty.
                    mCurrentAreaButton = mAreaButtonList[0];
                    SetButtonSelected(mCurrentAreaButton);
                    SetButtonUnSelected(mCurrentShiButton);
                    mCurrentShiButton = mShiButtonList[0];
                    SetButtonSelected(mCurrentShiButton);
                }
            }
        }

        /// <summary>
        /// Called by the result manager before each new keyword search, so every such search starts
        /// with the default filters.
        /// </summary>
        public void ReInit()
        {
            mShiNum = string.Empty;
            mSearchArea = string.Empty;
            m_sSearchAreaID = string.Empty;
            SetButtonUnSelected(mCurrentAreaButton);
            mCurrentAreaButton = mAreaButtonList[0];
            SetButtonSelected(mCurrentAreaButton);
            SetButtonUnSelected(mCurrentShiButton);
            mCurrentShiButton = mShiButtonList[0];
            SetButtonSelected(mCurrentShiButton);
        }

        // Use this for initialization
        void Start()
        {
            mIsStart = true;
            int tmpListCount = mAreaButtonList.Count;
            for (int i = 0; i < tmpListCount; i++)
            {
                // The values are copied into locals declared inside the loop so each lambda
                // captures its own button and parameter. Capturing i instead would give every
                // handler the final value. mAreaParaList needs at least as many entries as
                // mAreaButtonList.
                Button tmpBtn = mAreaButtonList[i];
                string tmpPara = mAreaParaList[i];
                tmpBtn.onClick.AddListener(
                    () =>
                    {
                        SetButtonUnSelected(mCurrentAreaButton);
                        mSearchArea = tmpPara;
                        SetButtonSelected(tmpBtn);
                        mCurrentAreaButton = tmpBtn;
                        mSearchResultManager.loadData(0);
                    }
                    );
            }

            tmpListCount = mShiButtonList.Count;
            for (int i = 0; i < tmpListCount; i++)
            {
                // The same per-iteration copy applies here, and mShiParaList must be at least as
                // long as mShiButtonList.
                Button tmpBtn = mShiButtonList[i];
                string tmpPara = mShiParaList[i];
                tmpBtn.onClick.AddListener(
                    () =>
                    {
                        SetButtonUnSelected(mCurrentShiButton);
                        mShiNum = tmpPara;
                        SetButtonSelected(tmpBtn);
                        mCurrentShiButton = tmpBtn;
                        mSearchResultManager.loadData(0);
                    }
                    );
            }
        }

        /// <summary>
        /// Both helpers ignore a null button or one without SelectedButtonState, so a missing
        /// current button simply does nothing.
        /// </summary>
        void SetButtonSelected(Button _btn)
        {
            if (null == _btn)
            {
                return;
            }
            SelectedButtonState tmpSBS = _btn.GetComponent<SelectedButtonState>();
            if (null != tmpSBS)
            {
                tmpSBS.Select();
            }
        }

        void SetButtonUnSelected(Button _btn)
        {
            if (null == _btn)
            {
                return;
            }
            SelectedButtonState tmpSBS = _btn.GetComponent<SelectedButtonState>();
            if (null != tmpSBS)
            {
                tmpSBS.UnSelected();
            }
        }
    }
}
