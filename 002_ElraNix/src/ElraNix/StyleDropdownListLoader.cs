/*
 * Loads the house style list from the server into a dropdown and uses the chosen style to filter
 * the house list search. Start creates the name list and name-to-id map and runs loadHouseType,
 * which posts the user's token and id. On code 1001 it rebuilds both collections with a "全部" entry
 * first, then fills the dropdown. loadState tracks progress so OnEnable can restart an unfinished
 * load. LoadData, the VirtualSearchManager override, maps the selected text to a style id and asks
 * the house list to reload from page 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using LitJson;
using System;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class StyleDropdownListLoader : VirtualSearchManager
    {
        [SerializeField]
        private Dropdown mDropdownList;

        [SerializeField]
        private Text mSelectedText;

        [SerializeField]
        private List<string> mHouseStyleStrList;
        [SerializeField]
        private Dictionary<string, string> mHouseStyleDict;

        /// <summary>
        /// Loading while a request is pending or after a failure; Loaded only once dropdown options
        /// have been set.
        /// </summary>
        public LoadingState loadState;
        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            mHouseStyleStrList = new List<string>();
            mHouseStyleDict = new Dictionary<string, string>();

            // On first enable loadState is still None, so OnEnable does not start a second request
            // alongside this one.
            LoadHouseTypeFunc();
        }

        void OnEnable()
        {
            // Reloads on enable only when a load was started but did not finish; None and Loaded
            // are skipped.
            if (loadState != LoadingState.None && loadState != LoadingState.Loaded)
            {
                LoadHouseTypeFunc();
            }
        }

        void LoadHouseTypeFunc()
        {
            Debuger.Log("Load HouseTypeFunc!!!");
            // Set before the coroutine starts: disabling the object stops its coroutines, so the
            // state stays Loading and the next OnEnable retries.
            loadState = LoadingState.Loading;
            StartCoroutine(loadHouseType());
        }

        IEnumerator loadHouseType()
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetHouseStyleUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.Send();
            // Yielding the BestHTTP request waits until it completes.
            yield return StartCoroutine(request);
            // With no response, result is null and nothing below runs, leaving loadState at
            // Loading.
            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("MutipleLabel resutl =》" + result);

            if (result != null)
            {
                try
                {
                    // The common wrapper is parsed first only to read code; code 1000 does
                    // nothing.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        try
                        {
                            // The same text is parsed again as the full style list.
                            HouseStyleListData data = JsonMapper.ToObject<HouseStyleListData>(result);
                            if (data.data != null)
                            {
                                // Cleared so a reload does not append duplicates.
                                mHouseStyleStrList.Clear();
                                mHouseStyleDict.Clear();

                                mHouseStyleStrList.Add("全部");
                                // "全部" maps to an empty style id.
                                mHouseStyleDict.Add("全部", string.Empty);
                                int _num = data.data.Count;
                                // With zero styles, the lists hold only the "全部" entry, the
                                // dropdown is not updated, and loadState stays Loading.
                                if (_num != 0)
                                {
                                    for (int i = 0; i < _num; i++)
                                    {
                                        mHouseStyleStrList.Add(data.data[i].style_name);
                                        // Dictionary.Add throws on a repeated style_name; the
                                        // catch below logs it, leaving partly filled collections
                                        // and loadState at Loading.
                                        mHouseStyleDict.Add(data.data[i].style_name, data.data[i].style_id) ;
                                    }

                                    SetDropdownOption();
                                    
                                    loadState = LoadingState.Loaded;
                                }

                            }
                        }
                        catch (Exception e)
                        {
                            Debuger.Log("" + e.ToString());
                        }
                    }
                    else if (!predata.code.Equals("1002"))
                    {
                        // Any code other than 1000, 1001 or 1002 sends the user back to login with
                        // a message that the account was used elsewhere.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log("" + e.ToString());
                }
            }


           

            yield return null;
        }

        void SetDropdownOption()
        {
            // Options are rebuilt in list order, so option index i is mHouseStyleStrList[i].
            mDropdownList.options.Clear();

            mDropdownList.AddOptions(mHouseStyleStrList);
        }

        public override void LoadData()
        {
            // Only a VirtualListUI2<HouseListData> is supported; anything else just logs an error.
            if (m_UIInterface is VirtualListUI2<HouseListData>)
            {
                // The trimmed label is the dictionary key, so it must match a loaded style name or
                // the lookup throws.
                Debuger.Log("mSelectedText.text.Trim() : " + mSelectedText.text.Trim());
                (m_UIInterface as VirtualListUI2<HouseListData>).setSearchStyle(mHouseStyleDict[mSelectedText.text.Trim()]);
                (m_UIInterface as VirtualListUI2<HouseListData>).loadData(0);
            }
            else
            {
                Debuger.LogError("Error,这里数据的类型都不符合，需要添加新的数据类型！");
            }
        }

    }
}
