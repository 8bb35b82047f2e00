/*
 * Shows a slide-out panel of effect images kept in HouseDesignManager.instance.m_EffectImage_Dict.
 * GetEffectImageDataList rebuilds _data from that dictionary, with each key as url and each value
 * as id, then sizes the panel by image count and pushes the row count to the list view. The list
 * view then asks for each visible row through Listview_OnItemDisplayEvent. While the panel is
 * enabled, UpdateState refreshes the page buttons and rebuilds whenever the dictionary count
 * drifts from the list count. RightImageView calls RemoveImageData after a server delete, and the
 * panel rebuilds 0.1 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EnhancedUI;
using LitJson;
using Assets.Plugins.GalbevelUI.GalbevelUIComponents;

namespace ElraNix.ImageList
{
    public class ImageList : MonoBehaviour, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Rows in dictionary enumeration order; a list view row index is used directly as an index
        /// here.
        /// </summary>
        private SmallList<BaseImageData> _data;

        public GalbevelUIListview_Vertical listview;
        public EnhancedScrollerCellView RightImageViewPrefab;
        private bool isStart = false;
        /// <summary>
        /// Set in Awake, so the last panel to wake is the one RightImageView reaches after a
        /// delete.
        /// </summary>
        public static ImageList Instance;

        /// <summary>
        /// Kept so OnDisable can stop the polling loop that OnEnable starts.
        /// </summary>
        Coroutine coroutineUpdateState;

        /// <summary>
        /// Holds the page buttons; it is shown only when there are three or more images.
        /// </summary>
        public RectTransform buttonRoom;

        /// <summary>
        /// Its preferred height is set from the image count in GetEffectImageDataList.
        /// </summary>
        public LayoutElement rootLayout;

        [SerializeField]
        private Button m_NextPageButton;
        [SerializeField]
        private Button m_PreviousPageButton;

        [SerializeField]
        private Button mOpenButton;
        [SerializeField]
        private Button mCloseButton;
        [SerializeField]
        private DOTweenAnimation mAnimation;

        [SerializeField]
        private Button mMaskButton;

        // Use this for initialization
        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            isStart = true;

            mOpenButton.onClick.AddListener(OnClickOpenButton);
            mCloseButton.onClick.AddListener(OnClickCloseButton);
            // Clicking the mask runs the same handler as the close button, so a click outside the
            // panel closes it.
            mMaskButton.onClick.AddListener(OnClickCloseButton);
            m_NextPageButton.onClick.AddListener(OnClickNextPageButton);
            m_PreviousPageButton.onClick.AddListener(OnClickPreviousPageButton);

            // Replaces listview with the GalbevelUIListview_Vertical on this same object before
            // subscribing to its row event.
            listview = this.GetComponent<GalbevelUIListview_Vertical>();
            listview.OnItemDisplayEvent += Listview_OnItemDisplayEvent;

            GetEffectImageDataList();
        }

        private void Listview_OnItemDisplayEvent(object sender, GalbevelUIListview_Vertical.DisplayItemArgs e)
        {
            RightImageView imagecell = e.gameobj.GetComponentInChildren<RightImageView>();
            // e.index is the row's data index, so _data must already match listview.Count when
            // rows are drawn.
            imagecell.SetData(_data[e.index]);
        }

        IEnumerator UpdateState()
        {
            while (true)
            {
                // Ten 0.1 s waits, so the page buttons update every tick and the count check below
                // runs about once per second.
                for (int i = 0; i < 10; i++)
                {
                    yield return new WaitForSeconds(.1f);
                    m_PreviousPageButton.interactable = listview.hasForward();
                    m_NextPageButton.interactable = listview.hasNext();
                }
                // Any exception is swallowed so the polling loop keeps running.
                try
                {
                    if (HouseDesignManager.instance != null)
                    {
                        int imageCount = HouseDesignManager.instance.m_EffectImage_Dict.Count;
                        // Only counts are compared: if one entry is swapped for another and the
                        // count stays the same, no rebuild happens.
                        if (imageCount != listview.Count)
                        {
                            GetEffectImageDataList();
                        }
                    }
                }
                catch (Exception)
                {

                }

            }
        }

        void OnEnable()
        {
            // On first activation Unity runs OnEnable before Start, so listview here is the value
            // assigned in the Inspector.
            coroutineUpdateState = StartCoroutine(UpdateState());
            GetEffectImageDataList();
            // The view is reset and redrawn after the rebuild, so it starts again from the top
            // with the new count.
            listview.Reset();
            listview.RefushUI();
        }
        void OnDisable()
        {
            if (coroutineUpdateState != null)
                StopCoroutine(coroutineUpdateState);
        }

        public void GetEffectImageDataList()
        {
            if (_data != null)
            {
                // Cleared in place, so an existing list instance is reused.
                _data.Clear();
            }
            else
            {
                _data = new SmallList<BaseImageData>();
            }

            // If the manager or its dictionary is missing, _data stays empty, the layout is
            // untouched, and the list ends up with 0 rows.
            if (HouseDesignManager.instance != null && HouseDesignManager.instance.m_EffectImage_Dict != null && HouseDesignManager.instance.m_EffectImage_Dict.Count >= 0)
            {
                foreach (KeyValuePair<string, string> pair in HouseDesignManager.instance.m_EffectImage_Dict)
                {
                    Debuger.Log("Add RightEffectImageData");
                    _data.Add(new RightEffectImageData()
                    {
                        url = pair.Key,
                        id = pair.Value
                    });
                }

                // With two images or fewer, everything fits without paging, so the page buttons
                // are hidden.
                if (HouseDesignManager.instance.m_EffectImage_Dict.Count <= 2)
                {
                    buttonRoom.gameObject.SetActive(false);
                }
                else
                {
                    buttonRoom.gameObject.SetActive(true);
                }


                int imageNum = HouseDesignManager.instance.m_EffectImage_Dict.Count;
                if (imageNum <= 2)
                {
                    // Example: with 1 image the root is 169 and the list 138; with 2, 300 and 269.
                    // The root stays 31 above the list in both cases.
                    switch (imageNum)
                    {
                        case 0:
                            rootLayout.preferredHeight = 40;
                            listview.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 270);
                            break;
                        case 1:
                            rootLayout.preferredHeight = 169;
                            listview.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 138);
                            break;
                        case 2:
                            rootLayout.preferredHeight = 300;
                            listview.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 269);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // With three or more images, the panel uses the shorter 300/269 layout while
                    // the mini map is active, and the taller 428.2/397 layout otherwise.
                    if (Assets.Zenvadex.Modules.GalbevelMinMap.Scripts.GalbevelMiniMap2D.instance.isActiveAndEnabled)
                    {
                        rootLayout.preferredHeight = 300;
                        listview.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 269);
                    }
                    else
                    {
                        rootLayout.preferredHeight = 428.2f;
                        listview.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 397);
                    }

                }
            }

            // Set even when no dictionary was found, so the view shows the empty state.
            listview.Count = _data.Count;
            listview.UpdateUI();

        }

        //根据点击删除，执行对应的删除效果图操作和界面改变操作
        public void RemoveImageData(BaseImageData _mdata)
        {
            MonoBehaviour.print("RemoveImageData2");
            // The row is dropped at once. The delayed rebuild then re-reads the dictionary, which
            // RightImageView edits right after this call in the same frame.
            _data.Remove(_mdata);
            StartCoroutine(removeimage());
        }

        IEnumerator removeimage()
        {
            // The 0.1 s wait lets the caller remove the dictionary entry before the rebuild reads
            // it.
            yield return new WaitForSeconds(0.1f);
            GetEffectImageDataList();
        }


        #region IEnhancedScrollerDelegate implementation
        //返回元素的个数
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // _data is null until the first rebuild, so the scroller sees no cells.
            if (_data == null) return 0;
            return _data.Count;
        }

        // This returns the size of the cell (height or width)
        //返回cell 的高度
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every cell is a fixed 117 units tall.
            return 117;
        }

        //设置 cell 的数据
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            BaseImageView cellView;

            // Both branches use RightImageViewPrefab, so every row gets the same view type.
            if (_data[dataIndex] is RightEffectImageData)
            {
                cellView = scroller.GetCellView(RightImageViewPrefab) as RightImageView;
            }
            else
            {
                cellView = scroller.GetCellView(RightImageViewPrefab) as RightImageView;
            }
            // The cell is activated before its data is set.
            cellView.gameObject.SetActive(true);
            cellView.SetData(_data[dataIndex]);
            return cellView;
        }
        #endregion


        #region 添加翻页按钮监听

        void ListenPageButton()
        {
            m_NextPageButton.onClick.AddListener(OnClickNextPageButton);
            m_PreviousPageButton.onClick.AddListener(OnClickPreviousPageButton);
        }

        void OnClickNextPageButton()
        {
            // The page buttons' interactable state catches up on the next UpdateState tick, within
            // 0.1 s.
            listview.Next();
        }
        void OnClickPreviousPageButton()
        {
            listview.Forward();
        }

        #endregion

        void OnClickOpenButton()
        {
            // The mask is shown and the list rebuilt before the tween plays, so the panel opens
            // with fresh data.
            mMaskButton.gameObject.SetActive(true);

            mAnimation.gameObject.SetActive(true);
            GetEffectImageDataList();
            mAnimation.DOPlayForward();
        }

        void OnClickCloseButton()
        {
            mMaskButton.gameObject.SetActive(false);
            // Only the mask is deactivated; the panel object stays active while its tween plays in
            // reverse.
            mAnimation.DOPlayBackwards();
        }
        void OnGUI()
        {


        }
    }
}
