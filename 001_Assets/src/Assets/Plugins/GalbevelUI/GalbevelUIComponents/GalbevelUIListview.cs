/*
 * Vertical list view that works out item positions from padding, spacing and item size. It pulls
 * item objects from a small GameObjectPool into the content transform and raises display and
 * undisplay events carrying the item index. Only the vertical layout produces item rects and
 * visible index lists; for horizontal, GetRectByIndex returns an empty Rect and
 * GetAllDisplayIndexs returns an empty list.
 */
using Assets.Plugins.GalbevelExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    public class GalbevelUIListview : GalbevelUIComponent
    {

        #region 数据
        /// <summary>
        /// 数据项目
        /// </summary>
        public class ViewItem
        {
            string name;
            /// <summary>
            /// 用于判断Item是否显示逻辑的Rect
            /// </summary>
            public Rect displayRect;


        }


        /// <summary>
        /// 显示子项目的回调
        /// </summary>
        public class DisplayItemArgs : EventArgs
        {
            public int index;
            /// <summary>
            /// HideItemByIndex leaves gameobj null in undisplay events; only display events carry
            /// the object.
            /// </summary>
            public GameObject gameobj;
        }


        public event EventHandler<DisplayItemArgs> OnItemDisplayEvent;
        public event EventHandler<DisplayItemArgs> OnItemUndisplayEvent;

        #endregion

        #region 静态属性

        #endregion

        #region 静态方法
        #endregion

        #region Editor属性

        /// <summary>
        /// Chooses which formula GetPoitionIndex, GetRectByIndex and GetAllDisplayIndexs use.
        /// </summary>
        public Layout layout;
        public enum Layout
        {
            /// <summary>
            /// 纵向布局
            /// </summary>
            vertical,
            /// <summary>
            /// 横向布局
            /// </summary>
            horizontal,
        }
        /// <summary>
        /// Listview头边界
        /// </summary>
        public RectTransform head;
        /// <summary>
        /// Listview尾边界
        /// </summary>
        public RectTransform tail;

        /// <summary>
        /// 可视子项目区域list
        /// </summary>
        public RectTransform[] displays;




        private Assets.Plugins.GalbevelExtension.GameObjectPool pool;

        #endregion

        #region Editor方法


        #endregion

        #region 自定义属性

        /// <summary>
        /// 正在显示的Item
        /// </summary>
       private  Dictionary<int, GameObject> showingItems=new Dictionary<int, GameObject>();


        //内存池

        public Transform cache;//拥有内存大小3的内存池
        public GameObject prefab;//被缓存的预制体
        public Transform content;//活动的内容

        /// <summary>
        /// top and left place the first item, and speciall is the gap between items; these feed the
        /// position formulas.
        /// </summary>
        public float top;
        public float bottom;
        public float left;
        public float right;
        public float speciall;

        public float itemwidth;
        public float itemHeight;

        /// <summary>
        /// Scroll shift that update adds to the view's own rect before it asks which indices are
        /// visible.
        /// </summary>
        public Vector2 offset;

        public int count;


        #endregion

        #region 自定义方法

        /// <summary>
        /// 通过位置获得Item的index(dobule)
        /// </summary>
        /// <param name="Point"></param>
        /// <returns></returns>
        public float GetPoitionIndex(Vector2 Point)
        {
            // -1 is returned only for a value outside the two layouts; the result is fractional,
            // with the whole part giving the item.
            float index = -1;
            switch (layout)
            {
                case Layout.horizontal:
                    index = (Point.x + speciall - left) / (itemwidth + speciall);
                    break;
                case Layout.vertical:
                    // With top 10, speciall 5 and itemHeight 40, y = 95 gives (95 + 5 - 10) / 45 =
                    // 2, the inverse of GetRectByIndex.
                    index = (Point.y + speciall - top) / (itemHeight + speciall);
                    break;
                default:
                    break;
            }
            return index;
        }

        /// <summary>
        /// 通过index获得区域
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Rect GetRectByIndex(int index)
        {
            Rect rect;

            rect = new Rect();


            switch (layout)
            {
                case Layout.horizontal:
                    break;
                case Layout.vertical:

                    float left = this.left;
                    // With top 10, itemHeight 40 and speciall 5, index 2 gives 10 + 80 + 5 = 95,
                    // and index 0 gives 5.
                    float top = this.top + index * itemHeight + (index - 1) * speciall;
                    rect = new Rect(left, top, itemwidth, itemHeight);


                    break;
                default:
                    break;
            }
            return rect;
        }

        /// <summary>
        /// 通过显示范围获得所有显示元素的下标
        /// </summary>
        /// <param name="displayRect"></param>
        /// <returns></returns>
        public float[] GetAllDisplayIndexs(Rect displayRect)
        {
            List<float> indexs = new List<float>();
            switch (layout)
            {
                case Layout.horizontal:
                    break;
                case Layout.vertical:
                    // Unity Rect top and bottom are yMin and yMax, so the scan runs downward in y.
                    float top = displayRect.top;
                    float bottom = displayRect.bottom;
                    float itemheight = itemHeight;

                    var startIndex = top;

                    // Steps by itemHeight alone, without the gap, and adds a fractional index at
                    // each step; itemHeight must be positive or the loop never ends. For top 0,
                    // bottom 100 and itemHeight 40, it samples 0, 40 and 80.
                    while (startIndex < bottom)
                    {
                        indexs.Add(GetPoitionIndex(new Vector2(0, startIndex)));
                        startIndex = startIndex + itemheight;
                    }
                    break;
                default:
                    break;

            }



            return indexs.ToArray();
        }
        #endregion

        public void ShowItemByIndex(int index)
        {
            // The pool is created on first use, holding up to 3 copies of prefab under cache.
            if (pool == null)
            {
                //内存池操作
                pool = new GameObjectPool(prefab.gameObject, cache, 3);
            }
            
            var go = pool.GetObjFromPool(content);
            // Showing an index that is already shown throws, because Dictionary.Add rejects
            // duplicate keys.
            showingItems.Add(index, go);


            Rect rect = GetRectByIndex(index);
            RectTransform rectTransform = go.GetComponent<RectTransform>();

            if (OnItemDisplayEvent != null)
            {
                OnItemDisplayEvent(this, new DisplayItemArgs() { index = index, gameobj = go });
            }
        }



        public void HideItemByIndex(int index)
        {
            content.ForEachOnlyChildren((item) =>
            {
                var rectTransform = item.GetComponent<RectTransform>();
            });


            if (OnItemUndisplayEvent != null)
            {
                OnItemUndisplayEvent(this, new DisplayItemArgs() { index = index });
            }
        }



        /// <summary>
        /// Lowercase, so Unity does not call it each frame; callers must run it themselves.
        /// </summary>
        public void update()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            Rect rect = rectTransform.rect;

            // The view's own rect, shifted by offset, is the area that GetAllDisplayIndexs scans.
            Rect displayRect = new Rect(rect.left + offset.x, rect.top + offset.y, rect.width, rect.height);
            var displayIndexs = GetAllDisplayIndexs(displayRect);




            foreach (var displayIndex in displayIndexs)
            {
                int p = (int)displayIndex;
            }

        }



        /*------------------------------------------------*/
        public override void Init()
        {
            base.Init();
        }
    }
}
