using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using EnhancedUI.EnhancedScroller;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 分类结果列表: the scroller that shows the products of one place and type. ClassifyTypeButton
    /// calls loadDataDirect; the answer's "data" array is parsed by JsonParse into the list, two
    /// items a row, and each row's GalbevelView (a DoubleDataView) shows its DoubleData.
    /// </summary>
    public class ClassifyScroller : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Set in Awake; the last one to wake wins.
        /// </summary>
        public static ClassifyScroller instance;

        public EnhancedScroller scroller;
        /// <summary>
        /// The cell prefab; it carries the GalbevelView that shows one row.
        /// </summary>
        public EnhancedScrollerCellView cellViewPrefab;
        [SerializeField]
        private float m_CellSize = 100f;
        /// <summary>
        /// 每次加载的数量: the items from 0 to this are asked for.
        /// </summary>
        [SerializeField]
        private int m_LoadCount = 20;

        private List<UIData> m_DataList = new List<UIData>();

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            if (scroller != null)
            {
                scroller.Delegate = this;
            }
        }

        /// <summary>
        /// 直接加载: drops what is shown and loads the first items of _place and _type.
        /// </summary>
        public void loadDataDirect(string _place, string _type)
        {
            StopAllCoroutines();
            m_DataList.Clear();
            if (scroller != null)
            {
                scroller.Delegate = this;
                scroller.ReloadData();
            }
            if (!gameObject.activeInHierarchy)
            {
                Debuger.LogError("ClassifyScroller is inactive, can not load!");
                return;
            }
            StartCoroutine(loadDataThread(_place, _type));
        }

        IEnumerator loadDataThread(string _place, string _type)
        {
            string _url = UrlManager.getClassifyUrl(0, m_LoadCount, _place, _type);
            HTTPRequest request = new HTTPRequest(new Uri(_url), HTTPMethods.Get);
            request.Send();
            yield return StartCoroutine(request);
            Debuger.Log("Request url: " + _url);

            if (request.State != HTTPRequestStates.Finished || request.Response == null || !request.Response.IsSuccess)
            {
                Debuger.LogError("ClassifyScroller load failed: " + _url);
                yield break;
            }
            string result = request.Response.DataAsText;
            Debuger.Log("ClassifyScroller resutl =》" + result);
            if (JsonParse.instance == null)
            {
                Debuger.LogError("JsonParse.instance is null!");
                yield break;
            }
            yield return StartCoroutine(JsonParse.instance.parseDataForGalbevelScroller(m_DataList, result, scroller));
        }

        public int GetNumberOfCells(EnhancedScroller _scroller)
        {
            return (m_DataList.Count + 1) / 2;
        }

        public float GetCellViewSize(EnhancedScroller _scroller, int _dataIndex)
        {
            return m_CellSize;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller _scroller, int _dataIndex, int _cellIndex)
        {
            EnhancedScrollerCellView _cell = _scroller.GetCellView(cellViewPrefab);
            GalbevelView _view = _cell.GetComponent<GalbevelView>();
            if (_view != null)
            {
                DoubleData _row = new DoubleData();
                _row.data_list.AddRange(m_DataList.GetRange(_dataIndex * 2, Math.Min(2, m_DataList.Count - _dataIndex * 2)));
                _view.SetData(_row);
            }
            else
            {
                Debuger.LogError("ClassifyScroller: the cell has no GalbevelView!");
            }
            return _cell;
        }
    }
}
