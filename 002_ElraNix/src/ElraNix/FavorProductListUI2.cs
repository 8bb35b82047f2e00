/*
 * Favorites list built on the generic VirtualListUI2 base. Incoming data is routed by its runtime
 * type to one of two fill methods, or to the base class for the raw list response. Loading posts
 * to the URL from getLoadUrl and feeds the parsed response back through setUIData. Batch removal
 * and single removal both send a list of ids to the server and then reload the current page.
 * Select-all toggles between selecting every visible view and clearing all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using ElraNix.DataNotConfuser;
using LitJson;

namespace ElraNix
{
    public partial class FavorProductListUI2 : VirtualListUI2<FavorProductListData>
    {

        public static FavorProductListUI2 instance;

        // Use this for initialization
        public FavorProductListUI2()
        {
        }
        public void Awake()
        {
            // The static instance is set before the base class's Awake runs.
            instance = this;
            base.Awake();
        }
        // Use this for initialization
        public void Start()
        {
            // Button wiring happens in Start, after Awake has run.
            addButtonListen();
        }
        public override void setUIData(DataNotConfuser.UIData _data)
        {
            print("显示收藏 UI界面    更新");

            if (_data == null)
            {
                print("无数据");
                for (int i = uis.Count, j = 0; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
                // An empty result hides the page turner only on page 1, so on later pages the user
                // can still navigate back.
                if (currentPage == 1)
                {
                    m_UITurnPage.gameObject.SetActive(false);
                }

            }
            else if (_data is DataNotConfuser.ProductListDataJson)
            {
                print("商品数据");
                setFurnitureListData(_data as ProductListDataJson);
            }
            else if (_data is FavorProductListDataJson)
            {
                print("收藏 数据");
                setFurnitureListData(_data as FavorProductListDataJson);
            }
            else if (_data is FavorProductListData)
            {
                // The raw response type stored by loadDataThread is handed to the base class to
                // display.
                base.setUIData(_data);
            }


        }

        /// <summary>
        /// 收藏中   设置数据
        /// </summary>
        /// <param name="_data"></param>
        private void setFurnitureListData(DataNotConfuser.FavorProductListDataJson _data)
        {
            int num = _data.data.list.Count;
            print("显示收藏 数量=" + num);

            if (num > uis.Count)
            {
                num = uis.Count;
            }
            for (int i = 0; i < num; i++)
            {
                // Views are activated explicitly, because earlier fills or the null path may have
                // hidden them.
                uis[i].gameObject.SetActive(true);
                DataNotConfuser.ProductBaseData data = _data.data.list[i];
                // Every item in a favorites response is flagged as collected before its view is
                // filled.
                data.if_collect = "1";

                uis[i].setUIData(data);


            }
            if (num < uis.Count)
            {
                for (int i = uis.Count, j = num; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }
            try
            {
                int _total_num = 0;
                int _total_page = 0;

                // A total of 0 returns right here, inside the try, which skips the page turner and
                // the scroll reset below.
                _total_num = int.Parse(_data.data.total_num);
                    if (_total_num == 0)
                    {
                        return;
                    }
                    // Worked example: 45 items with page_num 20 give 2 pages, and the remainder of
                    // 5 adds one more, for 3 pages.
                    _total_page = _total_num / page_num;
                    Debuger.Log("total_num: " + _total_num + " , page_num:" + page_num + " , _total_page:" + _total_page);
                    if (_total_num % page_num != 0)
                    {
                        _total_page++;
                    }
                    Debuger.Log("_total_page :" + _total_page);
                    m_UITurnPage.Init(_total_page, currentPage);
                    m_UITurnPage.gameObject.SetActive(true);
            }
            catch (System.Exception e)
            {
                Debuger.LogError(e.ToString());
            }
            // Scrolls back to the top after a fill, so each new page starts at its first item; a
            // ScrollRect value of 1 means the top.
            m_ScrollRect.verticalNormalizedPosition = 1f;

        }

        /// <summary>
        /// 商品列表   设置数据
        /// </summary>
        private void setFurnitureListData(DataNotConfuser.ProductListDataJson _data)
        {
            // The product list uses goodslist and an integer count instead of list and a string
            // total.
            int num = _data.data.goodslist.Count;
            if (num > uis.Count)
            {
                num = uis.Count;
            }
            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.SetActive(true);
                uis[i].setUIData(_data.data.goodslist[i]);
            }
            for (int j = num; j < uis.Count; j++)
            {
                uis[j].gameObject.SetActive(false);
            }
            // A count of 0 leaves the page turner and the scroll position as they were.
            if (_data.data.count == 0)
            {
                return;
            }
            int _total_page = _data.data.count / page_num;
            if (_data.data.count % page_num != 0)
            {
                _total_page++;
            }
            m_UITurnPage.Init(_total_page, currentPage);
            m_UITurnPage.gameObject.SetActive(true);
            m_ScrollRect.verticalNormalizedPosition = 1f;
        }

        public override IEnumerator loadDataThread(int _page)
        {
            print("开始加载收藏 数据");

            // The request fields match the older favorites screen, but the URL comes from
            // getLoadUrl so it is defined in one place.
            HTTPRequest request = new HTTPRequest(new System.Uri(getLoadUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search", search_name);

            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("type", "2");
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("收藏数据 resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);

                    if (predata.code.Equals("1000"))
                    {


                    }
                    else if (predata.code.Equals("1001"))
                    {
                        print("收藏 数据 接收成功");
                        {

                            // The response is stored in listData before display, and setUIData
                            // routes this type to the base class.
                            listData = JsonMapper.ToObject<FavorProductListData>(result);
                            setUIData(listData);
                        }
                    }
                    else if (predata.code.Equals("1002"))
                    {

                        // The null path hides all views, and it hides the page turner only on page
                        // 1.
                        setUIData(null);
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }

        /// <summary>
        /// 批量从队列中移除 -- 重写
        /// </summary>
        public override void removeSelectedGameObjectFromList()
        {
            if (selectedGameObjects == null)
            {
                return;
            }
            if (selectedGameObjects.Count == 0)
            {
                return;
            }
            int count = selectedGameObjects.Count;
            List<string> _removeLists = new List<string>();

            // Walks backward so that RemoveAt(i) does not skip entries.
            for (int i = count - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                /// 设置位置顶端
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                // This version reactivates each removed view, so it stays visible until the reload
                // fills the pool again.
                selectedGameObjects[i].SetActive(true);
                //移除后，uis里边元素全部前移
                UIInterface _removeUI = selectedGameObjects[i].GetComponent<UIInterface>();
                _removeLists.Add((_removeUI as BriefFavorProductInfoView).basedata.goods_id);

                // The removed view moves to the end of the pool, so the remaining items take the
                // front slots on the next fill.
                uis.Remove(_removeUI);
                uis.Add(_removeUI);
                selectedGameObjects.RemoveAt(i);
            }
            StartCoroutine(RemoveAndRefresh(_removeLists));

        }

        /// <summary>
        /// 全选,如果已全选则全取消
        /// </summary>
        public override void selectedAllGameObjects()
        {
            int num = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            // If the number from GetActiveGameObjectNum equals the selection count, every view is
            // unselected; otherwise only the active views are selected.
            if (GetActiveGameObjectNum() == selectedGameObjects.Count)
            {
                for (int i = 0; i < num; i++)
                {
                    uis[i].gameObject.GetComponent<BriefFavorProductInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                    {
                        uis[i].gameObject.GetComponent<BriefFavorProductInfoView>().setSelectedState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Clears every pooled view; each must carry a BriefFavorProductInfoView or the call
        /// throws.
        /// </summary>
        public override void unSelectedAllGameObjects()
        {
            int num = uis.Count;
            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }
            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.GetComponent<BriefFavorProductInfoView>().setSelectedState(false);
            }

        }
        public void RemoveSingleProductAndRefresh(string _removeProductId)
        {
            // The id is wrapped in a list so that single and batch removal share one server call
            // and one reload path.
            List<string> _removeLists = new List<string>();
            _removeLists.Add(_removeProductId);
            StartCoroutine(RemoveAndRefresh(_removeLists));

        }

        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            // The reload starts only after the batch request finishes, and it uses currentPage so
            // the user stays on the same page.
            yield return StartCoroutine(APIConnection.instance.changeFavorStateThreads(2, _list, false));
            loadData(currentPage);
            yield return null;
        }

        /// <summary>
        /// Used by loadDataThread both for the request and for its log line.
        /// </summary>
        public override string getLoadUrl()
        {
            return UrlManager.GetFavorListUrl();
        }
    }
}
