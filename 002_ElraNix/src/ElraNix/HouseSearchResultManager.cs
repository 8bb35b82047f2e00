/*
 * Runs the house plan search. It builds a POST request from the keyword, style, area id and the
 * static filters in HouseSearchComplementPara, waits for the reply, and fills the pooled list
 * items from it. A new search enters through a LoadSearchResultUI overload, which resets the
 * filters, sets the keyword, shows the panel and loads page 0; the search button and the filter
 * buttons also call loadData. The reply code picks the outcome. setHouseListData fills the items,
 * hides the unused ones, writes the result count, sets up page turning and scrolls to the top.
 * Loading page 0 also records the city and keyword as a recent search.
 */
using UnityEngine;
using System.Collections;
using BestHTTP;
using System.Collections.Generic;
using LitJson;
using ElraNix.DataNotConfuser;
using System;
using UnityEngine.UI;
using MaterialUI;
using PelteVio;

namespace ElraNix
{
    public class HouseSearchResultManager : VirtualListUI2<HouseListData>
    {
        [SerializeField]
        private Text mCityText;

        [SerializeField]
        private Text mKeywordText;

        [SerializeField]
        private Text mSearchResultNoticesText;

        [SerializeField]
        private InputField mInputSearchField;

		[SerializeField]
		private Button mSearchButton;

        /// <summary>
        /// Static and kept between searches. Only the three-argument LoadSearchResultUI changes it,
        /// and it is sent as area_id on every request.
        /// </summary>
        [HideInInspector]
        public static string search_area_id = string.Empty;

        //初始化
        public void  Start()
        {
            mSearchButton.onClick.AddListener(OnClickSearchButton);
        }

        private void SetSearchResultText(int num)
        {
            // Shows the total count inside a red rich-text color tag.
            mSearchResultNoticesText.text = string.Format("为您找到<color=#f10d0d>{0}</color>张符合要求的户型图", num.ToString());        
        }
     

        /// <summary>
        /// This form leaves search_area_id at whatever an earlier call set.
        /// </summary>
        public void LoadSearchResultUI(string _city, string _keyword)
        {
            Debuger.Log("这个会重置区域以及户型的参数！");
            if (null != HouseSearchComplementPara.Instance)
            {
                // ReInit clears the area and shi filters and
                // HouseSearchComplementPara.m_sSearchAreaID, not search_area_id in this class.
                HouseSearchComplementPara.Instance.ReInit();
            }
            
            search_name = _keyword;

            this.gameObject.SetActive(true);

            mCityText.text = _city;
            mInputSearchField.text = _keyword;
            loadData(0);
        }

        public void LoadSearchResultUI(string _city, string _keyword,string _area_id)
        {
             Debuger.Log("这个会重置区域以及户型的参数！");
            if (null != HouseSearchComplementPara.Instance)
            {
                HouseSearchComplementPara.Instance.ReInit();
            }
            search_name = _keyword;
            search_area_id = _area_id;
            this.gameObject.SetActive(true);

            mCityText.text = _city;
            mInputSearchField.text = _keyword;
            loadData(0);
        }

        public override string getLoadUrl()
        {
			return UrlManager.GetHouseListUrl();
        }

        /// <summary>
        /// Fills at most uis.Count items. With 7 results and 10 items, items 0 to 6 get data and 7
        /// to 9 are hidden; with 12 results, the last 2 are not shown. An m_Type of -1 uses the
        /// plain setter, and any other value is passed along with the data.
        /// </summary>
        public override void setHouseListData(HouseListData _data)
        {
            int num = _data.data.list.Count;

            if (num > uis.Count)
                num = uis.Count;

            for (int i = 0; i < num; i++)
            {
                if(m_Type == -1)
                    uis[i].setUIData(_data.data.list[i]);  
                else
                    uis[i].SetUIDataWithType(_data.data.list[i], m_Type);
            }

            if (num < uis.Count)
            {
                for (int i = num, imax = uis.Count; i < imax; i++)
                {
                    uis[i].gameObject.SetActive(false);
                }
            }

            try
            {
                int _count = 0;

                // The total comes from count when it is present, otherwise from total_num. If both
                // are null, the text shows 0 and paging is skipped.
                if (_data.data.count != null)
                {
                    _count = int.Parse(_data.data.count);    
                }
                else if (_data.data.total_num != null)
                {
                    _count = int.Parse(_data.data.total_num);
                }
                else
                {
                    Debuger.LogError("数量有问题，无法查看到~");
                }
                //加载文字
                SetSearchResultText(_count);

                // A zero total returns from the method here, before the scroll reset below.
                if (_count == 0)
                {
                    return;
                }

                // Rounds up: 23 results with a page_num of 10 gives 23 / 10 = 2, plus 1 for the
                // remainder of 3, so 3 pages.
                int pagenumber = _count / page_num;
                //组合
                if (_count % page_num != 0)
                {
                    pagenumber = pagenumber + 1;
                }

                if (m_UITurnPage != null)
                {
                    m_UITurnPage.gameObject.SetActive(true);
                    m_UITurnPage.Init(pagenumber, currentPage);
                }
            }
            catch (Exception _ex)
            {
                // A non-numeric count makes int.Parse throw. The error is logged and paging is not
                // set up, but the scroll position is still reset.
                Debuger.LogError(_ex.ToString());
            }
			if (null != m_ScrollRect) 
			{
				m_ScrollRect.verticalNormalizedPosition = 1.0f;
			}
        }

        #region Button Onclick
        //搜索按钮
        private void OnClickSearchButton()
        {
            // Searches again with the current filters, starting from page 0.
            search_name = mKeywordText.text;
            loadData(0);
        }
        #endregion

        public override IEnumerator loadDataThread(int _page)
        {
            // Only a first-page load records the search, so page turns do not. If the same city
            // and keyword already sit at the front of the recent list, that save is skipped.
            if(_page == 0 && HouseSearchUIManager.Instance != null)
            {
                HouseSearchUIManager.Instance.SaveRecentSearchKeyword(mCityText.text,search_name);
            }
            var requestPost = new HTTPRequest(new System.Uri(getLoadUrl()), HTTPMethods.Post);

            // LoginUI.userData must be loaded before any search, since its user id and token are
            // read directly.
            requestPost.AddField("user_id", LoginUI.userData.data.user_id);
            requestPost.AddField("page_num", page_num.ToString());
            requestPost.AddField("page", _page.ToString());
            requestPost.AddField("search_name",search_name);
            requestPost.AddField("search_style",search_style_id);
            requestPost.AddField("token", LoginUI.userData.data.token);

            requestPost.AddField("area", HouseSearchComplementPara.mSearchArea);
            requestPost.AddField("area_id", search_area_id);
            requestPost.AddField("shi_num", HouseSearchComplementPara.mShiNum);

            requestPost.Send();

            // Yielding on the BestHTTP request waits until it has finished. A missing response
            // leaves result null, so the parsing below is skipped and loadingState is not changed.
            yield return StartCoroutine(requestPost);

            string result = requestPost.Response != null ? requestPost.Response.DataAsText : null;
            Debuger.Log("URL:"+getLoadUrl() + "resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());

            if (result != null)
            {
                try
                {
                    // The reply is first read only for its code; the full HouseListData is parsed
                    // only for code 1001.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                        Debuger.LogError("VirtualListUI,提交的数据错误！");
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        listData = JsonMapper.ToObject<HouseListData>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        // Code 1002 clears the list and writes a count of 0 directly, since no
                        // count field is parsed in this case.
                        setUIData(null);
                        mSearchResultNoticesText.text = string.Format("为您找到<color=#f10d0d>{0}</color>张符合要求的户型图", "0");
                    }
                    else if (predata.code.Equals("1003"))
                    {
                        //token过期，那么就重新登录
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                    else if (predata.code.Equals("1009"))
                    {
                        //token过期，那么就重新登录
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                    // Any code that parses, including one not handled above, counts as Loaded.
                    loadingState = LoadingState.Loaded;
                }
                catch (Exception ex)
                {
                    // A reply that is not valid JSON, or an exception inside setUIData, clears the
                    // list, shows a snackbar and marks the load as failed.
                    setUIData(null);
                    MaterialUI.SnackbarManager.Show("系统返回信息错误！！", 1.0f, new Color(0f, 0f, 0f, 1f), new Color(255, 255, 255, 255), 18, string.Empty, () => Debuger.Log("Action clicked"));
                    Debuger.Log(ex.ToString());
                    loadingState = LoadingState.LoadWithError;
                }
            }
            yield return null;
        }

        //离开本界面后的操作
        public void OnDisable()
        {
            Debuger.LogError("OnDisable");
            // Refreshes the recent keyword slots on the search page, so searches saved here appear
            // after leaving this view.
            if (HouseSearchUIManager.Instance != null)
            {
                HouseSearchUIManager.Instance.LoadRecentKeywords(true);
            }

        }
    }
}
