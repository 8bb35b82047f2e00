using UnityEngine;

namespace ElraNix.UI
{
    /// <summary>
    /// 翻页UI的基类: holds the page count, the selected page and the list that loads a page.
    /// VirtualListUI2 hands itself over with SetVirtualListUI when it is shown and calls Init after
    /// each answer; subclasses such as SimpleTurnPage draw the buttons and call
    /// mVirtualListUI.loadData(page).
    /// </summary>
    public class UITurnPage2 : MonoBehaviour
    {
        /// <summary>
        /// 总页数
        /// </summary>
        protected int m_nPagNum;
        /// <summary>
        /// 当前选中的页
        /// </summary>
        protected int mCurrentSelectPageNum;
        /// <summary>
        /// 翻页时加载数据的列表
        /// </summary>
        protected UIInterface mVirtualListUI;

        /// <summary>
        /// 设置翻页时需要加载数据的列表
        /// </summary>
        public void SetVirtualListUI(UIInterface _virtualListUI)
        {
            mVirtualListUI = _virtualListUI;
        }

        /// <summary>
        /// Keeps the page count and the list's current page as given.
        /// </summary>
        public virtual void Init(int maxNum, int currentNum)
        {
            m_nPagNum = maxNum;
            mCurrentSelectPageNum = currentNum;
        }
    }
}
