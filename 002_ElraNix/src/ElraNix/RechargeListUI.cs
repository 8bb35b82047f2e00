/*
 * Shows the user's recharge records as a paged list from a single fixed URL. loadDataThread posts
 * the user id, page size, page and token, then reads the status code first. Code 1001 maps the
 * reply into the inherited listData and sends it through setUIData to SetBalanceListData, which
 * fills the item slots and sets the page count. Code 1002 hides every slot, and any other code
 * leaves the list as it is without forcing a re-login. Awake publishes the component through the
 * static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ElraNix;
using BestHTTP;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class RechargeListUI : VirtualListUI<RechargeRecordData>
    {

        /// <summary>
        /// Set in Awake, so it refers to the last RechargeListUI that woke.
        /// </summary>
        public static RechargeListUI instance;

        public void Awake() {
            instance = this;
        }

        public void Start()
        {

        }


        public override void setUIData(UIData _data)
        {
            Debuger.Log("RechargeListUI.setUIData!");
            if (_data == null)
            {
                for (int i = 0, count = uis.Count; i < count; ++i)
                {
                    uis[i].gameObject.SetActive(false);
                }
                // As in ProductListUI, the page control is hidden only on the first page (0).
                if (currentPage == 0)
                {
                    m_UITurnPage.gameObject.SetActive(false);
                }
            }
            else
            {

                if (_data is RechargeRecordData)
                {
                    SetBalanceListData(_data as RechargeRecordData);
                }
            }
        }


        private void SetBalanceListData(RechargeRecordData _data)
        {
            Debuger.Log("RechargeRecordData!");
            // Caps the records at the slot count and hides the unused slots. With 10 slots and 4
            // records, slots 4 to 9 are hidden.
            int size = _data.data.list.Count;
            if (size > uis.Count)
                size = uis.Count;
            for (int i = 0; i < size; ++i)
            {
                uis[i].setUIData(_data.data.list[i]);
            }
            if (size < uis.Count)
            {
                for (int i = uis.Count, j = size; j < i; ++j)
                {
                    uis[j].gameObject.SetActive(false);
                }
            }

            try
            {


                int total_num = 0;
                // count arrives as a string. A null value logs an error and leaves total_num at 0,
                // which returns before the page control is touched.
                if (_data.data.count != null)
                {
                    total_num = int.Parse(_data.data.count);
                }
                else
                {
                    Debuger.LogError("数量有问题，无法查看到~");
                }
                if (total_num == 0)
                    return;
                // Rounds up. With count "33" and page_num 10, the division gives 3 and the
                // remainder 3 makes it 4 pages.
                int total_page = total_num / page_num;

                if (total_num % page_num != 0)
                    total_page += 1;

                Debuger.Log("_total_page :" + total_page);
                m_UITurnPage.gameObject.SetActive(true);
                m_UITurnPage.Init(total_page);
            }
            catch (System.Exception e)
            {
                Debuger.LogError(e.ToString());
            }
        }

        public override IEnumerator loadDataThread(int _page)
        {
            string get_url = getLoadUrl();

            HTTPRequest request = new HTTPRequest(new System.Uri(get_url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("page_num", page_num.ToString());
            request.AddField("page", _page.ToString());
            request.AddField("token", LoginUI.userData.data.token);
            request.Send();
            // Waits for the request to finish; a null response skips parsing and leaves the list
            // unchanged.
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            Debuger.Log("Request url: " + getLoadUrl());
            if (result != null)
            {
                try
                {
                    // Reads only code first. A reply without code makes Equals throw, and the
                    // catch logs it.
                    PreUIData predata = LitJson.JsonMapper.ToObject<PreUIData>(result);

                    // Codes 1000 and 1003, and any code not listed, change nothing here.
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        listData = LitJson.JsonMapper.ToObject<RechargeRecordData>(result);
                        setUIData(listData);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                        setUIData(null);
                    }
                    else if (predata.code.Equals("1003"))
                    {
                    }
                }
                catch (System.Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }

            yield return null;
        }

        public override string getLoadUrl()
        {
            // The same endpoint is used for every page; the page is chosen only by the posted
            // fields.
            return UrlManager.GetRechargeListUrl();
        }

    }
}
