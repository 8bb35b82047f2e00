/*
 * Fetches the list of house styles from the server and shows each one as a selectable label in an
 * EnhancedScroller, with this class acting as the scroller's delegate. Start registers the
 * delegate, triggers the first load and wires the page buttons. The loading coroutine fills _data
 * and calls ReloadData, after which the scroller asks GetNumberOfCells, GetCellViewSize and
 * GetCellView about each cell. Selecting a label through SetSelectedData passes its style id to
 * the list UI held in the inherited m_UIInterface and reloads that list from page 0.
 */
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using ElraNix.DataNotConfuser;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;

namespace ElraNix.LabelList
{
    public class MutipleLabels : VirtualSearchManager, IEnhancedScrollerDelegate
    {
        public enum LabelType
        {
            HouseStyle = 0
        }

        /// <summary>
        /// Label entries in display order. The list stays null until a load returns at least one
        /// style, and a later successful load replaces it rather than appending to it.
        /// </summary>
        public SmallList<LabelData> _data;

        public EnhancedScroller scroller;

        /// <summary>
        /// One prefab per label width, picked in GetCellView by the runtime LabelData subclass.
        /// </summary>
        public EnhancedScrollerCellView Label2ViewPrefab;
        public EnhancedScrollerCellView Label3ViewPrefab;
        public EnhancedScrollerCellView Label4ViewPrefab;
        public EnhancedScrollerCellView Label5ViewPrefab;

        public string resourcePath;

        /// <summary>
        /// Chooses what LoadHouseTypeFunc loads; HouseStyle is the only value handled.
        /// </summary>
        public LabelType type = LabelType.HouseStyle;

        /// <summary>
        /// None before the first load, Loading while a request runs or after it fails, and Loaded
        /// once labels were built. OnEnable retries a load in any state other than None and Loaded.
        /// </summary>
        public LoadingState loadState = LoadingState.None;

        /// <summary>
        /// The label currently highlighted; SetSelectedData clears the previous one before marking
        /// the new one.
        /// </summary>
        public LabelData m_currentSelectedData = null;

        [SerializeField]
        private Button m_NextPageButton;
        [SerializeField]
        private Button m_PreviousPageButton;

        private void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // The delegate has to be set before loading, because the load ends in ReloadData,
            // which queries this delegate.
            scroller.Delegate = this;

            LoadHouseTypeFunc();

            ListenPageButton();
        }

        void OnEnable()
        {
            // Unity calls OnEnable before Start, so on the first enable the state is still None
            // and the load comes from Start. Later enables retry any load that never reached
            // Loaded.
            if (loadState != LoadingState.None && loadState != LoadingState.Loaded)
            {
                LoadHouseTypeFunc();
            }

            if (m_currentSelectedData != null)
            {
                //unselected the current selected data and reload the data;
                m_currentSelectedData.isSeleted = false;
                if (scroller != null)
                {
                    scroller.ReloadData();
                }
            }

        }
        /// <summary>
        /// 选择加载什么样的数据
        /// </summary>
        void LoadHouseTypeFunc()
        {
            // Coroutines stop when the object is deactivated, so a load cut off that way stays
            // Loading and OnEnable starts it again.
            loadState = LoadingState.Loading;
            switch (type)
            {
                case LabelType.HouseStyle:
                    StartCoroutine(loadHouseType());
                    break;
            }
        }
        /// <summary>
        /// 产看有哪些户型
        /// </summary>
        IEnumerator loadHouseType()
        {
            // Posts the token and user id from LoginUI's login data, which must already be loaded
            // because it is read without null checks.
            var request = new BestHTTP.HTTPRequest(new Uri(UrlManager.GetHouseStyleUrl()), BestHTTP.HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.Send();
            // Waits for the request to finish; a request that produced no response gives a null
            // result, and the state stays Loading.
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("MutipleLabel resutl =》" + result);

            if (result != null)
            {
                try
                {
                    PreUIData predata = LitJson.JsonMapper.ToObject<PreUIData>(result);
                    // Only code 1001 builds labels. Codes 1000 and 1002 leave _data and loadState
                    // as they were, and any other code sends the user back to login.
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        try
                        {
                            // The body is parsed a second time, now into the full style list, once
                            // the code has been checked.
                            HouseStyleListData data = LitJson.JsonMapper.ToObject<HouseStyleListData>(result);
                            if (data.data != null)
                            {
                                int count = data.data.Count;
                                // An empty style list keeps the previous labels and leaves the
                                // state at Loading.
                                if (count != 0)
                                {
                                    _data = new SmallList<LabelData>();
                                    for (int i = 0; i < count; i++)
                                    {
                                        // The byte length of the style name under Encoding.Default
                                        // picks the label width: 4 bytes gives LabelData2, 6 gives
                                        // LabelData3 and 8 gives LabelData4. Every other length,
                                        // odd or longer ones included, gives LabelData5.
                                        int len = Encoding.Default.GetBytes(data.data[i].style_name).Length;
                                        if (len == 4)
                                        {
                                            _data.Add(new LabelData2()
                                            {
                                                content = data.data[i].style_name,
                                                isSeleted = false,
                                                id = data.data[i].style_id
                                            });
                                            continue;
                                        }
                                        else if (len == 6)
                                        {
                                            _data.Add(new LabelData3()
                                            {
                                                content = data.data[i].style_name,
                                                isSeleted = false,
                                                id = data.data[i].style_id
                                            });
                                            continue;
                                        }
                                        else if (len == 8)
                                        {
                                            _data.Add(new LabelData4()
                                            {
                                                content = data.data[i].style_name,
                                                isSeleted = false,
                                                id = data.data[i].style_id
                                            });
                                            continue;
                                        }
                                        else
                                        {
                                            _data.Add(new LabelData5()
                                            {
                                                content = data.data[i].style_name,
                                                isSeleted = false,
                                                id = data.data[i].style_id
                                            });
                                            continue;
                                        }
                                    }
                                    // Rebuilds the cells from the new _data before the state is
                                    // marked Loaded; an exception anywhere above skips both steps.
                                    scroller.ReloadData();

                                    loadState = LoadingState.Loaded;
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            Debuger.Log(e.ToString());
                        }
                    }
                    else if (predata.code.Equals("1002"))
                    {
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
        /// 得到格子的数量
        /// </summary>
        /// <param name="scroller"></param>
        /// <returns></returns>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // Reports zero cells until the first non-empty load, so the scroller shows nothing
            // before data exists.
            if (_data != null)
                return _data.Count;
            return 0;
        }

        /// <summary>
        /// 返回某一个类型数据的长度
        /// </summary>
        /// <param name="scroller"></param>
        /// <param name="dataIndex"></param>
        /// <returns></returns>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Heights grow by 18 per label type: LabelData2 is 76, LabelData3 is 94, LabelData4 is
            // 112 and LabelData5 is 130. Any other subclass also gets 130, which matches the
            // Label5 prefab that GetCellView uses for it.
            if (_data[dataIndex] is LabelData2)
            {
                return 76;
            }
            else if (_data[dataIndex] is LabelData3)
            {
                return 94;
            }
            else if (_data[dataIndex] is LabelData4)
            {
                return 112;
            }
            else if (_data[dataIndex] is LabelData5)
            {
                return 130;
            }
            return 130;//default
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            LabelView cellView;
            if (_data[dataIndex] is LabelData2)
            {
                // The scroller may hand back a recycled view of that prefab, so SetData below must
                // overwrite everything a previous label left in it.
                cellView = scroller.GetCellView(Label2ViewPrefab) as LabelViewInstance;
            }
            else if (_data[dataIndex] is LabelData3)
            {
                cellView = scroller.GetCellView(Label3ViewPrefab) as LabelViewInstance;
            }
            else if (_data[dataIndex] is LabelData4)
            {
                cellView = scroller.GetCellView(Label4ViewPrefab) as LabelViewInstance;
            }
            else
            {
                cellView = scroller.GetCellView(Label5ViewPrefab) as LabelViewInstance;
            }

            cellView.SetData(_data[dataIndex]);

            // Gives the cell a reference back to this list.
            if (cellView is LabelViewInstance)
            {
                (cellView as LabelViewInstance).SetMutipleLabelsHolder(this);
            }
            return cellView;
        }

        /// <summary>
        /// Inside this method the parameter _data hides the _data list field. The old selection is
        /// cleared first, then ReloadData redraws every cell with the new flags, and LoadData
        /// pushes the chosen style to the list UI.
        /// </summary>
        public void SetSelectedData(LabelData _data)
        {
            if (m_currentSelectedData != null)
            {
                m_currentSelectedData.isSeleted = false;
            }
            _data.isSeleted = true;
            m_currentSelectedData = _data;
            scroller.ReloadData();
            LoadData();

        }

        public override void LoadData()
        {
            // Needs m_currentSelectedData to be set, since its id is read. HouseListUI and
            // DesignListUI both receive the style id and reload from page 0; any other UI only
            // logs an error.
            if (m_UIInterface is HouseListUI)
            {
                var _listui = m_UIInterface as HouseListUI;
                _listui.setSearchStyle(m_currentSelectedData.id);
                _listui.loadData(0);
            }
            else if (m_UIInterface is DesignListUI)
            {
                var _listui = m_UIInterface as DesignListUI;
                _listui.setSearchStyle(m_currentSelectedData.id);
                _listui.loadData(0);
            }
            else
            {
                Debuger.LogError("Error,这里数据的类型都不符合，需要添加新的数据类型！");
            }
        }

        void SetPageButtonVisible(bool _is_visible)
        {
            m_NextPageButton.gameObject.SetActive(_is_visible);
            m_PreviousPageButton.gameObject.SetActive(_is_visible);
        }

        /// <summary>
        /// Called once from Start; each further call would add another listener to both buttons.
        /// </summary>
        void ListenPageButton()
        {
            m_NextPageButton.onClick.AddListener(OnClickNextPageButton);
            m_PreviousPageButton.onClick.AddListener(OnClickPreviousPageButton);
        }

        void OnClickNextPageButton()
        {
            if (scroller != null)
            {
                // Each click moves the scroll position by a fixed 637 units, forward here and back
                // in the previous-page handler.
                scroller.ScrollPosition += 637f;
            }
            else
            {
                Debuger.LogError("Scroller is Null!!!");
            }
        }

        void OnClickPreviousPageButton()
        {
            if (scroller != null)
            {
                scroller.ScrollPosition -= 637f;

            }
            else
            {

                Debuger.LogError("Scroller is Null!!!");
            }
        }
    }
}
