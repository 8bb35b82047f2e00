/*
 * Runs the type 1 favourites list on top of VirtualListUI2<HouseListData>, supplying the load
 * request, deletion and select-all behaviour for BriefFavorHouseInfoView items. loadDataThread
 * posts the query to the URL from getLoadUrl and, on code 1001, stores the parsed result in
 * listData and passes it to setUIData. Deleting sends the selected views to the end of uis and the
 * grid, then RemoveAndRefresh asks the server to drop their house ids and reloads currentPage.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class FavorHouseListUI2 : VirtualListUI2<HouseListData>
    {
        public static FavorHouseListUI2 instance;

        public void Awake()
        {
            // Set before the base Awake runs; the last instance to wake is kept.
            instance = this;
            base.Awake();
        }

        public void Start()
        {
            // addButtonListen is inherited; calling it once here avoids duplicate listeners.
            addButtonListen();
        }

        #region loadFunction

        //等待网络请求的读取数据
        public override IEnumerator loadDataThread(int _page)
        {
            // The URL comes from getLoadUrl, the same value that is logged below.
            var request = new BestHTTP.HTTPRequest(new System.Uri(getLoadUrl()), BestHTTP.HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search", search_name);
            request.AddField("token", LoginUI.userData.data.token);
            // Type 1 is also the type removed by changeFavorStateThreads on delete.
            request.AddField("type", "1");//只需要区分搜出来
            request.Send();

            // Waits for the request that Send already started.
            yield return StartCoroutine(request);


            // No response leaves result null and the list unchanged.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());

            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))//1000 为参数为空
                    {
                    }
                    else if (predata.code.Equals("1001"))//1001为成功
                    {
                        // Only on 1001 is the full HouseListData parsed and stored in listData.
                        listData = JsonMapper.ToObject<HouseListData>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))//1002为查询为空
                    {
                        // An empty result goes through setUIData's null case.
                        setUIData(null);
                    }
                    else if (predata.code.Equals("1003"))//1003为操作失败
                    {
                    }
                }
                catch (System.Exception e)
                {
                    // Codes 1000 and 1003, and any other code, leave the views as they are; parse
                    // errors and exceptions while filling the views are only logged.
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }
        #endregion

        /// <summary>
        /// 删除已选择的，点击按钮后实现该功能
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

            int num = selectedGameObjects.Count;

            List<string> removeIDs = new List<string>();

            // Backward walk so RemoveAt(i) leaves earlier entries in place; each view ends last in
            // the grid and in uis, and the selection ends empty.
            for (int i = num - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                UIInterface _uinterface = selectedGameObjects[i].GetComponent<UIInterface>();

                // House ids are read before the reload overwrites the views, in reverse selection
                // order.
                removeIDs.Add((_uinterface as BriefFavorHouseInfoView).basedata.house_id);
                uis.Remove(_uinterface);
                uis.Add(_uinterface);
                selectedGameObjects.RemoveAt(i);
            }
            StartCoroutine(RemoveAndRefresh(removeIDs));
        }

        #region selectAll

        /// <summary>
        /// 选中按钮，点击后实现全选功能
        /// </summary>
        public override void selectedAllGameObjects()
        {
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            // Toggle: when the selection count equals GetActiveGameObjectNum(), active views are
            // cleared; otherwise active views are selected. Hidden views are touched in neither
            // branch.
            if (GetActiveGameObjectNum() == selectedGameObjects.Count)
            {
                for (int i = 0; i < num; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                    {
                        uis[i].gameObject.GetComponent<BriefFavorHouseInfoView>().setSelectedState(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                    {
                        uis[i].gameObject.GetComponent<BriefFavorHouseInfoView>().setSelectedState(true);
                    }
                }
            }
        }

        /// <summary>
        /// 未选中按钮，点击后实现全不选功能
        /// </summary>
        public override void unSelectedAllGameObjects()
        {
            // Unlike the toggle, this clears every view in the pool, hidden ones included.
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.GetComponent<BriefFavorHouseInfoView>().setSelectedState(false);
            }
        }
        #endregion

        /// <summary>
        /// 这里应该发送一个网络请求，去向服务器删除数据
        /// </summary>
        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            yield return StartCoroutine(
                         APIConnection.instance.changeFavorStateThreads(1, _list, false));
            // Runs only after the server call has finished, so the reload sees the removal.
            loadData(currentPage);
            yield return null;
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetFavorListUrl();
        }
    }
}
