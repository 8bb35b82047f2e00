/*
 * Virtualised vertical list: of count rows, each itemHeight tall with spacing between, only those
 * overlapping the view exist as pooled objects under content. displayoffset is the scroll position
 * measured from the start of row 0. UpdateUI resizes the view if asked, moves content to match
 * displayoffset, shows newly visible rows and recycles the rest, raising display and undisplay
 * events so callers can fill or clear each row. ShowIndex, Next, Forward and Reset animate
 * displayoffset to a row's start, redrawing at each step. Init must run first, because these read
 * the rectTransform it stores.
 */
using Assets.Plugins.GalbevelExtension;
using Assets.Plugins.GalbevelExtension.MathDate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Plugins.GalbevelUI.GalbevelUIComponents
{
    [RequireComponent(typeof(RectTransform))]
    public class GalbevelUIListview_Vertical : GalbevelUIComponent
    {
        /// <summary>
        /// Created on the first ShowItemByIndex, from ItemPrefab with cache as its store.
        /// HideItemByIndex only recycles rows in showingItems, all of which came from the pool, so
        /// the pool exists by then.
        /// </summary>
        private GameObjectPool cachePool;

        [Header("List属性")]
        public int count = 20;
        public float itemHeight = 30;
        public float spacing = 0;
        /// <summary>
        /// Scroll position in list units: the view covers displayoffset to displayoffset plus the
        /// view height, and row i starts at i * (itemHeight + spacing).
        /// </summary>
        public float displayoffset = 0;
        public LayoutDirection layoutDirection = LayoutDirection.DownToUp;


        [Header("数据模版")]
        public RectTransform ItemPrefab;
        public RectTransform cache;
        public RectTransform content;
        
        [Header("List特殊")]
        public bool AdaptCount;
        public bool AdaptItemCell;

        public event EventHandler<DisplayItemArgs> OnItemDisplayEvent;
        public event EventHandler<DisplayItemArgs> OnItemUndisplayEvent;

        public class DisplayItemArgs : EventArgs
        {
            public int index;
            public GameObject gameobj;
            public DisplayItemArgs(int index, GameObject gameobj)
            {
                this.index = index;
                this.gameobj = gameobj;
            }
        }

        private RectTransform rectTransform;
        private int currentIndex = 0;
        


        public enum LayoutDirection
        {
            UpToDown, DownToUp
        }

        //items保存 index 以及 item
        private Dictionary<int, GameObject> showingItems = new Dictionary<int, GameObject>();


        private bool updatecurrentindex = true;

        /// <summary>
        /// Start and end of the scroll range, swapped by layoutDirection: 0 to the total height for
        /// DownToUp, the reverse for UpToDown.
        /// </summary>
        public float offsetMin
        {
            get
            {
                switch (layoutDirection)
                {
                    case LayoutDirection.DownToUp:
                        return 0;
                    case LayoutDirection.UpToDown:
                        return getHeightOfTotal();
                }
                return 0;
            }
        }

        public float offsetMax
        {
            get
            {
                switch (layoutDirection)
                {
                    case LayoutDirection.DownToUp:
                        return getHeightOfTotal();
                    case LayoutDirection.UpToDown:
                        return 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Anchored y for content. DownToUp shifts content down by displayoffset. In UpToDown, rows
        /// sit at total minus row start, so the row starting at displayoffset lands at view height
        /// minus itemHeight. Example: count 20, itemHeight 30, no spacing and a 90-high view;
        /// offset 60 gives -(600 - 60) + 90 - 30 = -480, and row 2 at 540 ends up at 60.
        /// </summary>
        public float realDisplayoffset
        {
            get
            {
                switch (layoutDirection)
                {
                    case LayoutDirection.DownToUp:
                        return -displayoffset;
                    case LayoutDirection.UpToDown:
                        return -(getHeightOfTotal() - displayoffset) + rectTransform.rect.height-itemHeight;
                    default:
                        break;
                }
                return 0;
            }
        }    


        public int Count
        {
            get
            {
                return count;
            }
            // Writing Count hides every row, redraws, then animates back to row 0 from the current
            // offset; assigning the field count directly does none of this.
            set
            {
                count = value;


                Debuger.Log("listview:count = " + count);
                RefushUI();
                Reset();
            }
        }

        /// <summary>
        /// Stores the RectTransform that the layout and range methods read, and hides the template
        /// so it is not shown itself.
        /// </summary>
        public override void Init()
        {
            base.Init();

            rectTransform = this.GetComponent<RectTransform>();

            ItemPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Row slot: index 3 with itemHeight 30 and spacing 5 spans 105 to 135; the gap after a row
        /// is not part of its range.
        /// </summary>
        public Range<float> getItemViewRangeByIndex(int index)
        {
            var begin = index * itemHeight + index*spacing;
            var end = index * itemHeight + index * spacing + itemHeight;
            return new Range<float>(begin, end);
        }

        public Range<float> getDisplayRange()
        {
            return new Range<float>(displayoffset, displayoffset + rectTransform.rect.height);
        }

        /// <summary>
        /// Fractional slot number at an offset, counting each row's following gap with it: offset
        /// 140 with a 35 slot gives 4.0.
        /// </summary>
        public float getItemIndexByOffset_viewspacing(float offset)
        {
            float result = offset / (itemHeight + spacing);
            return result;
        }

        /// <summary>
        /// Returns null when the offset falls in a gap. With itemHeight 30 and spacing 5, offset 95
        /// gives 2.71, whose fraction is below 30/35, so row 2; offset 102 has fraction 0.91 and
        /// gives null. The cast truncates toward zero, so small negative offsets map to row 0.
        /// </summary>
        public int? getItemIndexByOffset_view(float offset)
        {
            float result = offset / (itemHeight + spacing);
            float prev = itemHeight / (itemHeight + spacing);
            float cha = (result - (int)result);
            if (cha < prev)
                return (int)result;
            return null;
        }

        /// <summary>
        /// Rows plus the gaps between them but none after the last: 20 rows of 30 with spacing 5
        /// give 695, and a count of 0 gives -spacing.
        /// </summary>
        public float getHeightOfTotal()
        {
            return count * (itemHeight + spacing) - spacing;
        }

        /// <summary>
        /// 获取在显示范围的listitemIndex
        /// </summary>
        /// <returns></returns>
        public int[] GetAllDisplayIndexs()
        {
            // UpdateUI treats this null as nothing visible and hides every row.
            if (count<=0)
            {
                return null;
            }

            var range = this.getDisplayRange();
            print("listview:rang = " + range.Min + "  " + range.Max);
            List<int> result = new List<int>();
            // Steps one slot height at a time from the start of the slot at the top of the display
            // range, so each sample falls in a different row and a row partly shown at the far end
            // is sampled too; rows before the first or past the last item are left out.
            for (float i = range.Min - range.Min % (itemHeight + spacing); i < range.Max; i += itemHeight + spacing)
            {
                // Example: displayoffset 50, view height 90, itemHeight 30 and spacing 5 start at
                // 35 and sample 35, 70 and 105, giving rows 1, 2 and 3.
                int index = (int)getItemIndexByOffset_viewspacing(i);
                if (index >= 0 && index < count)
                    result.Add(index);
                
            }

            string check = "listview:AllDisplayIndexs = ";
            foreach (var item in result)
            {
                check += "  " + item + "  ";

            }
            print(check);
            return result.ToArray();
        }

        public void ShowItemByIndex(int index)
        {
            //显示item
            if (cachePool == null)
            {
                cachePool = new GameObjectPool(ItemPrefab.gameObject, cache, 3);
            }

            var obj = cachePool.GetObjFromPool(content);

            // Dictionary.Add throws on an index already shown; UpdateUI calls this only for
            // indices missing from showingItems.
            showingItems.Add(index, obj);
            var rect = obj.GetComponent<RectTransform>();

            // Rows are anchored to content's bottom-left. DownToUp puts row 0 lowest; UpToDown
            // mirrors positions from the total height, so row 0 is highest.
            switch (layoutDirection)
            {
                case LayoutDirection.DownToUp:
                    rect.anchorMin = rect.anchorMax = Vector2.zero;
                    rect.anchoredPosition = new Vector2(0, getItemViewRangeByIndex(index).Min);
                    break;
                case LayoutDirection.UpToDown:
                    rect.anchorMin = rect.anchorMax = Vector2.zero;
                    rect.anchoredPosition = new Vector2(0, getHeightOfTotal() - (getItemViewRangeByIndex(index).Min));
                    break;
                default:
                    break;
            }


            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemHeight);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width);


            if (OnItemDisplayEvent != null)
            {
                OnItemDisplayEvent(this, new DisplayItemArgs(index, obj));
            }

            print("ShowIndex = " + index);
        }

        /// <summary>
        /// Indices not shown are ignored. The undisplay event receives the object after it has gone
        /// back to the pool.
        /// </summary>
        public void HideItemByIndex(int index)
        {
            //隐藏item
            if (showingItems.ContainsKey(index))
            {
                var obj = showingItems[index];
                cachePool.Recycle(obj);
                showingItems.Remove(index);

                if (OnItemUndisplayEvent != null)
                {
                    OnItemUndisplayEvent(this, new DisplayItemArgs(index, obj));
                }

            }

        }

        /// <summary>
        /// Both branches fit the view to whole rows, using n = floor((viewHeight + spacing) /
        /// (itemHeight + spacing)); a 100-high view with itemHeight 30 and spacing 5 holds 3.
        /// AdaptCount shrinks the view to count rows when count is below n, so count 2 gives 65.
        /// AdaptItemCell trims to n rows, so a 110-high view becomes 100. Neither branch makes the
        /// view taller.
        /// </summary>
        private void UpdateSize()
        {
            if (AdaptCount)
            {



                float _itemheight = (itemHeight + spacing);
                float _viewheight = this.rectTransform.rect.height;

                float _fengxi = (_viewheight + spacing) / (itemHeight + spacing);
                int _num = (int)_fengxi;
                if (count < _num)
                {
                    var height = count * (itemHeight + spacing) - spacing;
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                }

            }
            if (AdaptItemCell)
            {
                float _itemheight = (itemHeight + spacing);
                float _viewheight = this.rectTransform.rect.height;

                float _fengxi = (_viewheight + spacing) / (itemHeight + spacing);
                int _num = (int)_fengxi;

                var height = _num * (itemHeight + spacing) - spacing; rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
        }

        public override void UpdateUI()
        {
            base.UpdateUI();


            // Sizing comes first so that realDisplayoffset and the display range use the final
            // view height.
            UpdateSize();


            

            content.anchorMin = Vector2.zero;
            content.anchorMax = Vector2.zero;

            content.anchoredPosition = new Vector2(0, realDisplayoffset);

            //看是否有新的Item需要显示
            var nows = GetAllDisplayIndexs();
            if (nows != null)
                foreach (var item in nows)
                {
                    int i = item;
                    if (!showingItems.ContainsKey(i))
                    {
                        ShowItemByIndex(i);
                    }
                }

            //看是否有Item需要移除
            List<int> willremoveitem = new List<int>();
            // Removals are collected first because HideItemByIndex removes from showingItems,
            // which cannot change while it is being enumerated.
            foreach (var item in showingItems)
            {
                if (nows == null || !nows.Contains(item.Key))
                {
                    willremoveitem.Add(item.Key);
                }
            }
            foreach (var item in willremoveitem)
            {
                HideItemByIndex(item);
            }
            
        }

        /// <summary>
        /// Hides every shown row, then redraws, so each visible row is shown again and its display
        /// handlers run afresh.
        /// </summary>
        public void RefushUI()
        {
            var removes = new List<int>();

            foreach (var item in showingItems)
            {
                removes.Add(item.Key);
            }

            foreach (var item in removes)
            {
                HideItemByIndex(item);
            }

            UpdateUI();
        }

        /// <summary>
        /// Animates from the current offset to the row's start over 0.3 s; the callback then sets
        /// the exact start, so rounding in the summed steps does not remain.
        /// </summary>
        public void ShowIndex(int index)
        {
            currentIndex = index;
            var range = getItemViewRangeByIndex(index);
            Debuger.Log("ShowIndex = " + index+"    "+range.Min);

            StartCoroutine(ShowIndexAnimation(displayoffset, range.Min, 0.3f, () =>
            {
                this.displayoffset = range.Min;
            }));
        }


        /// <summary>
        /// Moves by (endy - starty) / (dtime / 0.03) every 0.03 s, calling UpdateUI after each
        /// tick; going from 0 to 105 over 0.3 s moves 10.5 per tick. The callback and one last
        /// redraw follow the loop.
        /// </summary>
        IEnumerator ShowIndexAnimation(float starty, float endy, float dtime = 0.2f, Action callback = null)
        {
            float updatetime = 0.03f;

            float times = dtime / updatetime;

            float step = (endy - starty) / times;


            float time = 0;
            while (time < dtime)
            {
                yield return new WaitForSeconds(updatetime);

                displayoffset += step;
                UpdateUI();
                time += updatetime;
            }


            if (callback != null)
            {
                callback();
            }
            UpdateUI();

        }

        public int CurrentIndex
        {
            set
            {
                currentIndex = value;
                ShowIndex(value);
            }
            get
            {
                return currentIndex;
            }
        }

        public bool hasNext()
        {
            // Samples one unit before the view's end: with count 4, itemHeight 30, spacing 5, view
            // 90 and offset 50, 139 / 35 = 3.97 is not below 3, so false. It reads displayoffset,
            // while hasForward reads currentIndex.
            float result = getItemIndexByOffset_viewspacing(displayoffset + rectTransform.rect.height - 1f);
            return result < count - 1;
        }

        public bool hasForward()
        {
            return currentIndex > 0;
        }

        /// <summary>
        /// Next and Forward move currentIndex by one and animate that row's start to displayoffset;
        /// at either end they return false and do nothing.
        /// </summary>
        public bool Next()
        {
            if (hasNext())
            {
                currentIndex++;
                ShowIndex(currentIndex);
                return true;
            }
            return false;
        }

        public bool Forward()
        {
            if (hasForward())
            {
                currentIndex--;
                ShowIndex(currentIndex);
                return true;
            }
            return false;
        }

        public void Reset()
        {
            this.CurrentIndex = 0;
        }
    }

}
