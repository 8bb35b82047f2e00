/*
 * Runs the house search start page. The search button reads the city and keyword texts, saves them
 * as a recent search and hands them, with the static m_sCityId, to HouseSearchResultManager, which
 * loads the first page. Up to three recent searches, stored as city/keyword strings, persist in
 * PlayerPrefs under keyword1 to keyword3. They are mirrored in mSearchKeywordList, which feeds the
 * recent keyword text slots. ChangeSearchKeyword fills the inputs from a chosen keyword, saves it
 * and starts the search after a short delay. The slots are rebuilt each time this page is enabled
 * and after each search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ElraNix
{
    public class HouseSearchUIManager : MonoBehaviour
    {
        public static HouseSearchUIManager Instance;
        /// <summary>
        /// Static, and passed as the area id of every search this page starts.
        /// </summary>
        public static string m_sCityId = string.Empty;

        private string mCityName;
        private string mSearchKeyword;

        [SerializeField]
        private HouseSearchResultManager mHouseSearchResultManager;


        //搜索按钮
        [SerializeField]
        private Button mSearchButton;

        [SerializeField]
        private Dropdown mCityDropdown;

        [SerializeField]
        private InputField mKeywordInputField;

        [SerializeField]
        private Text mInputKeywordText;

        [SerializeField]
        private List<Text> mHotKeywordListText;

        [SerializeField]
        private List<Text> mRecentlySearchKeywordText;

        [SerializeField]
        private Text mCityText;

        [SerializeField]
        private List<string> mSearchKeywordList;

        void Awake()
        {
            Instance = this;
        }


        // Use this for initialization
        public void Start()
        {
            InitButtonListen();
        }

        //初始化按钮的监听事件
        private void InitButtonListen()
        {
            mSearchButton.onClick.AddListener(OnClickSearchButton);
        }

        private void OnEnable()
        {
            LoadRecentKeywords(true);
        }

        #region Callback

        
        //选择改变
        private void OnCityDropDownSelected()
        {
        }
        #endregion



        #region 最近的搜索记录
        //从硬盘里面获取该数据
        public void LoadRecentKeywords( bool _isReload = true)
        {
            // There must be at least as many text slots as stored searches, up to three, because
            // slot i is indexed directly for each entry.
            int totalKeywordsNum = mRecentlySearchKeywordText.Count;
            if (_isReload)
            {
                for (int i = 0; i < totalKeywordsNum; i++)
                {
                    mRecentlySearchKeywordText[i].gameObject.SetActive(false);
                }
            }
            
            // Rebuilds mSearchKeywordList from PlayerPrefs, so any in-memory entries beyond the
            // three stored ones are dropped here.
            GetRecentSearchKeyword();

            int searchNum = mSearchKeywordList.Count;
            for (int i = 0; i < searchNum; i++)
            {
                mRecentlySearchKeywordText[i].text = mSearchKeywordList[i];
                mRecentlySearchKeywordText[i].gameObject.SetActive(true);
            }
            // Hides every slot beyond the stored entries, whether or not _isReload hid them all
            // first.
            for (int i = searchNum; i < totalKeywordsNum; i++)
            {
                mRecentlySearchKeywordText[i].gameObject.SetActive(false);
            }
        }

        public void GoToSearchResult(string _city_key)
        {
        }

        //开始搜索
        public void GoToSearchResult(string _city, string _keyword)
        {
            // The result manager saves the search again when it loads page 0. That second save is
            // skipped because the same entry already leads the list.
            mHouseSearchResultManager.LoadSearchResultUI(_city, _keyword,m_sCityId);
            //重新更改最近的搜索记录
            LoadRecentKeywords(true);
        }

        ///<summary>
        /// 获取最近的搜索
        ///</summary>
        private void GetRecentSearchKeyword()
        {
            if (mSearchKeywordList == null)
            {
                mSearchKeywordList = new List<string>();
            }
            mSearchKeywordList.Clear();

            //获取置顶键值对值
            if (PlayerPrefs.HasKey("keyword1"))
            {
                mSearchKeywordList.Add(PlayerPrefs.GetString("keyword1"));
                if (PlayerPrefs.HasKey("keyword2"))
                {
                    mSearchKeywordList.Add(PlayerPrefs.GetString("keyword2"));
                    if (PlayerPrefs.HasKey("keyword3"))
                    {
                        mSearchKeywordList.Add(PlayerPrefs.GetString("keyword3"));
                    }
                }
            }
        }

        //保存搜索
        public void SaveRecentSearchKeyword(string _city, string _keyword)
        {
            // Entries are the city and keyword joined by a slash, for example A/b.
            string tmpKeyword = _city + "/" + _keyword;
            Debuger.Log("Save search keyword: " + tmpKeyword);
            if (mSearchKeywordList == null)
            {
                mSearchKeywordList = new List<string>();
            }

            //如果存在首页并且和当前一样，不存储
            if (mSearchKeywordList.Count >= 1 && tmpKeyword.Equals(mSearchKeywordList[0]))
            {
                Debuger.Log("s:" + tmpKeyword + " , mSearchKeywordList[0]: " + mSearchKeywordList[0]);
                return;
            }
            // The new entry goes to the front, and only the first three are written. With A/x,
            // B/y, C/z stored, saving D/w writes D/w, A/x and B/y, and C/z stays only in memory
            // until the next reload.
            mSearchKeywordList.Insert(0, tmpKeyword);
            int num = mSearchKeywordList.Count;
            if (num > 3)
            {
                num = 3;
            }
            for (int i = 0; i < num; i++)
            {
                if (i == 0)
                {
                    PlayerPrefs.SetString("keyword1", mSearchKeywordList[0]);
                }
                if (i == 1)
                {
                    PlayerPrefs.SetString("keyword2", mSearchKeywordList[1]);
                }
                if (i == 2)
                {
                    PlayerPrefs.SetString("keyword3", mSearchKeywordList[2]);
                }
            }
        }
        #endregion

        #region Button OnClick
        //搜索当地户型图
        private void OnClickSearchButton()
        {
            // Reads the displayed text of the keyword input, then saves before searching.
            mCityName = mCityText.text;
            mSearchKeyword = mInputKeywordText.text;

            SaveRecentSearchKeyword(mCityName, mSearchKeyword);
            GoToSearchResult(mCityName, mSearchKeyword);
        }

        //修改搜索词
        public void ChangeSearchKeyword(string _key)
        {
            mCityName = mCityText.text;
            mInputKeywordText.text = _key;
            mSearchKeyword = _key;

            SaveRecentSearchKeyword(mCityName, _key);
            // The search runs 0.2 seconds later through WaitSearchThread, using the city and
            // keyword fields just set.
            StartCoroutine(WaitSearchThread());
        }

        #endregion

        //修改搜索词
        public void ChangeSearchKeyword(string _city, string _key)
        {
            mCityText.text = _city;
            mCityName = _city;
            mInputKeywordText.text = _key;
            mSearchKeyword = _key;

            SaveRecentSearchKeyword(_city, _key);
            StartCoroutine(WaitSearchThread());
        }

        /// <summary>
        /// Reads mCityName and mSearchKeyword only when it resumes. If ChangeSearchKeyword is
        /// called twice within the delay, both pending searches use the later values.
        /// </summary>
        IEnumerator WaitSearchThread()
        {
            yield return new WaitForSeconds(0.2f);
            GoToSearchResult(mCityName, mSearchKeyword);
        }
    }
}
