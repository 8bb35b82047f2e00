/*
 * Runs the type 3 favourites list on top of VirtualListUI2<HouseListData>, supplying the load
 * request, deletion and select-all behaviour for BriefFavorDesignInfoView items. loadDataThread
 * posts the query to the URL from getLoadUrl and, on code 1001, stores the parsed result in
 * listData and passes it to setUIData. Deleting moves the selected views to the end of uis and the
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
    public class FavorDesignListUI2 : VirtualListUI2<HouseListData>
    {
        public static FavorDesignListUI2 instance;

        public void Awake()
        {
            // Set before the base Awake runs; the last instance to wake is the one kept.
            instance = this;
            base.Awake();
        }

        public void Start()
        {
            // addButtonListen is inherited; calling it once here wires the buttons once.
            addButtonListen();
        }

        #region loadFunction
        //等待网络请求的读取数据
        public override IEnumerator loadDataThread(int _page)
        {
            Debuger.Log("Run Inside FavorDesignListUI2!!!");
            // The URL comes from getLoadUrl, so the request and the logged URL match.
            var request = new BestHTTP.HTTPRequest(new System.Uri(getLoadUrl()), BestHTTP.HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search", search_name);
            request.AddField("token", LoginUI.userData.data.token);
            // Type 3 is also the type passed to changeFavorStateThreads on delete, so the list
            // shown and the favourites removed are the same kind.
            request.AddField("type", "3");//只需要区分搜出来
            request.Send();

            // Waits until the request started by Send has finished.
            yield return StartCoroutine(request);


            // No response leaves result null, and the list then stays as it was.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());

            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    // Code 1000 leaves listData and the views unchanged.
                    if (predata.code.Equals("1000"))//1000 为参数为空
                    {
                    }
                    else if (predata.code.Equals("1001"))//1001为成功
                    {
                        listData = JsonMapper.ToObject<HouseListData>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))//1002为查询为空
                    {
                        // An empty result is shown through setUIData's null case.
                        setUIData(null);
                    }
                    else
                    {
                        // Any unlisted code sends the user back to login with this message.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (System.Exception e)
                {
                    // Parse errors and exceptions thrown while filling the views are logged;
                    // nothing is retried.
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

            // Walks backward so RemoveAt(i) leaves earlier entries in place; each view ends last
            // in the grid and in uis, and the selection is empty afterwards.
            for (int i = num - 1; i >= 0; i--)
            {
                selectedGameObjects[i].SetActive(false);
                selectedGameObjects[i].transform.parent = this.gameObject.transform;
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                UIInterface _uinterface = selectedGameObjects[i].GetComponent<UIInterface>();

                // House ids are collected in reverse selection order before the reload overwrites
                // the views.
                removeIDs.Add((_uinterface as BriefFavorDesignInfoView).basedata.house_id);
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

            // Toggle: when the selection count equals GetActiveGameObjectNum(), every view in uis
            // is cleared, hidden ones included; otherwise only active views are selected.
            if (GetActiveGameObjectNum() == selectedGameObjects.Count)
            {
                for (int i = 0; i < num; i++)
                {
                    uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(false);
                }
            }
            else
            {
                for (int i = 0; i < num; i++)
                {
                    if (uis[i].gameObject.activeSelf)
                    {
                        uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(true);
                    }
                }
            }
        }

        /// <summary>
        /// 未选中按钮，点击后实现全不选功能
        /// </summary>
        public override void unSelectedAllGameObjects()
        {
            // Clears every view in the pool, visible or not, with no toggle.
            int num = uis.Count;

            if (selectedGameObjects == null)
            {
                selectedGameObjects = new List<GameObject>();
            }

            for (int i = 0; i < num; i++)
            {
                uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(false);
            }
        }
        #endregion

        /// <summary>
        /// 这里应该发送一个网络请求，去向服务器删除数据
        /// </summary>
        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            yield return StartCoroutine(
                         APIConnection.instance.changeFavorStateThreads(3, _list, false));
            // Runs only after the server call has finished, so the reload sees the ids already
            // removed.
            loadData(currentPage);
            yield return null;
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetFavorListUrl();
        }
    }
}
