using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElraNix.DataNotConfuser;
using UnityEngine.UI;
using LitJson;

namespace ElraNix
{
    /// <summary>
    /// My favor design list U.
    /// </summary>
    public class MyFavorDesignListUI2 : VirtualListUI2<HouseListData>
    {
        /// <summary>
        /// Set in Awake, so it holds the most recently awakened instance; other screens reach this
        /// list through it.
        /// </summary>
        public static MyFavorDesignListUI2 instance;

        /// <summary>
        /// 肯定执行的部分，不经任何检查与判断
        /// </summary>
        public void Awake()
        {
            instance = this;
            base.Awake();
        }

        /// <summary>
        /// Fetches one page of favourite designs; type "3" selects designs on the shared favour
        /// list URL, matching the 3 passed to changeFavorStateThreads on removal.
        /// </summary>
        public override IEnumerator loadDataThread(int _page)
        {
            Debuger.LogError("Run Inside MyFavorDesignListUI2!!!");
            // Prepare POST data
            BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(new System.Uri(getLoadUrl()),
                                                   BestHTTP.HTTPMethods.Post);

            // Add some fields to the form, it's entirely the same as adding fields to a Dictionary.
            // To add binary(byte[]) data check the BestHTTP.HTTPRequest.AddBinaryData function.
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("search", search_name);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("type", "3");
            request.Send();

            // Waiting on the request as a coroutine means Response is read only after the request
            // has finished.
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());

            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    // Code 1000 is ignored, 1001 carries a page of data, 1002 clears the list, and
                    // any other code forces a fresh login.
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        // The body is parsed twice: first as PreUIData for the code, then as
                        // HouseListData for the page itself.
                        listData = JsonMapper.ToObject<HouseListData>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        // Passing null lets setUIData empty the grid when the server reports no
                        // items.
                        setUIData(null);
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (System.Exception e)
                {
                    // A parse failure is only logged, so the grid keeps whatever it showed before.
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }


        /// <summary>
        /// Moves each selected view to the end of the grid and of uis, collects its house_id, then
        /// asks the server to remove them and reloads the page.
        /// </summary>
        public override void removeSelectedGameObjectFromList()
        {
            // With nothing selected, no request is sent.
            if (selectedGameObjects == null)
            {
                return;
            }

            if (selectedGameObjects.Count == 0)
            {
                return;
            }

            int workCount = selectedGameObjects.Count;

            //真正存放所有的work_id
            List<string> tempAllWorkIDList = new List<string>();

            //Using Reverse For from
            //因为，一旦移动Gameobject至最后，则原先的index中就不会再有BriefFavorDesignInfoView组建，会出现越界
            for (int i = workCount - 1; i >= 0; i--)
            {
                //先隐藏，然后将其GameObject的父亲位置清空
                selectedGameObjects[i].SetActive(false);
                // Reparenting away and back puts the object last among the grid's children, so
                // removed views sink to the end of the layout.
                selectedGameObjects[i].transform.parent = gameObject.transform;

                //将其GameObject放回，按当前操作的顺序
                selectedGameObjects[i].transform.parent = gameObjectsGrid.transform;
                selectedGameObjects[i].SetActive(true);

                //获取当前游戏物体的信息进行放入数组查询数组
                UIInterface item = selectedGameObjects[i].GetComponent<UIInterface>();

                //暂存所有的work_id
                tempAllWorkIDList.Add((item as BriefFavorDesignInfoView).basedata.house_id);

                //将item放入到List数组的末尾处
                uis.Remove(item);
                // Keeps uis in the same order as the grid children: removed items go to the tail.
                uis.Add(item);

                // Walking from the end lets RemoveAt(i) drop the current entry without shifting
                // the indexes still to be visited.
                selectedGameObjects.RemoveAt(i);
            }

            // IDs are collected in reverse selection order; the server call gets them all in one
            // list.
            StartCoroutine(RemoveAndRefresh(tempAllWorkIDList));
        }

        public override void selectedAllGameObjects()
        {
            int workCount = uis.Count;
            if (selectedGameObjects == null)
                selectedGameObjects = new List<GameObject>();

            // Acts as a toggle: when every active item is already selected, all are cleared,
            // otherwise every active item is selected.
            if (GetActiveGameObjectNum() == selectedGameObjects.Count)
            {
                //当已选择其数量为所有活跃的数量，全部取消还原选择
                for (int i = 0; i < workCount; ++i)
                {
                    uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(false);
                }
            }
            else
            {
                //反之，选择所有
                for (int i = 0; i < workCount; ++i)
                {
                    if (uis[i].gameObject.activeSelf)
                        uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(true);
                }
            }
        }

        public override void unSelectedAllGameObjects()
        {
            int workCount = uis.Count;
            if (selectedGameObjects == null)
                selectedGameObjects = new List<GameObject>();

            for (int i = 0; i < workCount; ++i)
            {
                uis[i].gameObject.GetComponent<BriefFavorDesignInfoView>().setSelectedState(false);
            }
        }

        /// <summary>
        /// Wraps one id in a list so single removal goes through the same server call and reload as
        /// bulk removal.
        /// </summary>
        public void RemoveSingleDesignAndRefresh(string _removeDesignId)
        {
            List<string> tempAllWorkIDList = new List<string>();
            tempAllWorkIDList.Add(_removeDesignId);
            StartCoroutine(RemoveAndRefresh(tempAllWorkIDList));
        }

        public override IEnumerator RemoveAndRefresh(List<string> _list)
        {
            Debuger.LogError("RemoveAndRefresh!!!");
            // false asks for the favour state to be cleared; type 3 must match the "type" field
            // used in loadDataThread.
            yield return StartCoroutine(APIConnection.instance.changeFavorStateThreads(3, _list, false));
            // Reloads the current page so the grid reflects the server after removal.
            loadData(currentPage);
            yield return null;
        }

        public override string getLoadUrl()
        {
            return UrlManager.GetFavorListUrl();
        }

    }
}
