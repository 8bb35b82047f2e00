/*
 * Loads one page of the user's spending records from the server and spreads it over a fixed pool
 * of row views, together with the account balance and a page turner. loadDataThread posts the user
 * id, token, page size and page number, reads the reply's code, and passes either the parsed
 * BalanceListData or null to setUIData. Null hides every row and, on the first page, the page
 * turner. Real data fills as many rows as the pool holds, hides the rest, and sizes the page
 * turner from the total count. Awake publishes the instance through the static field.
 */
using BestHTTP;
using LitJson;
using ElraNix.DataNotConfuser;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElraNix
{
    public class BalanceListUI : VirtualListUI<BalanceListData>
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance of this list.
        /// </summary>
        public static BalanceListUI instance;
        #region UI组件
        [SerializeField]
        Text m_BalanceText;
        #endregion
        public BalanceListUI()
        {

        }

        public void Awake()
        {
            instance = this;
        }

        public void Start()
        {

        }

        public override void setUIData(UIData _data)
        {
            Debuger.Log("BalanceListData.setUIData!");
            if (_data == null)
            {
                // Every pooled row is hidden. The page turner is hidden only when currentPage is
                // 0; on other pages it is left as it was.
                for (int i = uis.Count, j = 0; j < i; j++)
                {

                    uis[j].gameObject.SetActive(false);
                }
                if (currentPage == 0)
                {
                    m_UITurnPage.gameObject.SetActive(false);
                }
            }
            else if (_data is BalanceListData)
            {
                SetBalanceListData(_data as BalanceListData);
            }

        }

        void SetBalanceListData(BalanceListData _data)
        {
            // A missing balance shows "---" in the same rich-text format, so the label never shows
            // an empty value.
            if (_data.data.balance!=null)
            {
                m_BalanceText.text = string.Format("余额: <color=#ff5d5d> <size=24><b>{0}</b></size></color> 元", _data.data.balance);
            }
            else
            {
                m_BalanceText.text = string.Format("余额: <color=#ff5d5d> <size=24><b>{0}</b></size></color> 元", "---");
            }
            Debuger.Log("BalanceListData!");
            // Records beyond the pool size are dropped. With 12 records and 10 pooled rows, rows
            // 0–9 are filled and the last 2 records are not shown. With 3 records, rows 3–9 are
            // hidden by the loop below.
            int size = _data.data.list.Count;
            if (size > uis.Count)
            {
                size = uis.Count;
            }
            for (int i = 0; i < size; i++)
            {
                uis[i].setUIData(_data.data.list[i]);
            }
            if (size < uis.Count)
            {
                for (int i = uis.Count, j = size; j < i; j++)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }

            try
            {
                // A null count leaves total_num at 0, which hides the page turner. A non-numeric
                // count makes int.Parse throw; that is only logged, and the turner stays as it
                // was.
                int total_num = 0;

                if (_data.data.count != null)
                {
                    total_num = int.Parse(_data.data.count);
                }
                else
                {
                    Debuger.LogError("数量有问题，无法查看到~");
                }

                if (total_num == 0)
                {
                    m_UITurnPage.gameObject.SetActive(false);
                    return;
                }

                // Ceiling division. For 25 records and page_num 10, 25 / 10 gives 2, and the
                // remainder of 5 adds 1, so there are 3 pages.
                int _total_page = total_num / page_num;
                if (total_num % page_num != 0)
                    _total_page += 1;
                Debuger.Log("_total_page :" + _total_page);
                m_UITurnPage.gameObject.SetActive(true);
                m_UITurnPage.Init(_total_page);
            }
            catch (Exception e)
            {
                Debuger.LogError(e.ToString());
            }
        }

        public override IEnumerator loadDataThread(int _page)
        {
            // The user id and token come from LoginUI.userData, so a login must have completed
            // before this coroutine runs.
            HTTPRequest request = new HTTPRequest(new Uri(getLoadUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            // Waits for the request to finish. If there is no response, result stays null and the
            // list is not updated.
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                        // Codes 1000 and 1003 clear the list and 1001 shows the parsed data. Code
                        // 1002 keeps the parsed balance but forces an empty list and a count of
                        // "0", which hides the page turner. Any other code changes nothing, and a
                        // parse error is only logged.
                        if (predata.code.Equals("1000"))
                    {
                        setUIData(null);
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        listData = JsonMapper.ToObject<BalanceListData>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        listData = JsonMapper.ToObject<BalanceListData>(result);
                        listData.data.count = "0";
                        listData.data.list = new List<CostData>();
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1003"))
                    {
                        setUIData(null);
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
        /// Endpoint used by loadDataThread, both for the request and for the log line after it.
        /// </summary>
        public override string getLoadUrl()
        {
            return UrlManager.GetBalanceListUrl();
        }


    }



}
