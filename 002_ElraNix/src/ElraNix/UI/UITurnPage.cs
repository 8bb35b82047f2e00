using UnityEngine;
using UnityEngine.UI;

namespace ElraNix.UI
{
    /// <summary>
    /// 列表的翻页条：上一页、下一页和 “当前页/总页数”。
    /// The list calls Init(pages) after every page it shows; a click asks the list for the page
    /// through UIInterface.loadData. Pages show from 1, while the list and the server count them
    /// from 0, so shown page n loads page n - 1.
    /// </summary>
    public class UITurnPage : MonoBehaviour
    {
        /// <summary>
        /// 翻页时加载数据的列表; when not set, the nearest UIInterface above this bar.
        /// </summary>
        [SerializeField]
        private UIInterface m_UIInterface;
        [SerializeField]
        private Button m_PreviousButton;
        [SerializeField]
        private Button m_NextButton;
        /// <summary>
        /// 显示 “当前页/总页数”, e.g. "2/5".
        /// </summary>
        [SerializeField]
        private Text m_PageText;

        //总页数
        private int m_nPageCount = 0;
        //当前页，从1开始
        private int m_nCurrentPage = 1;
        /// <summary>
        /// The page this bar asked the list for (or the list named) and whose answer has not come
        /// back yet; 0 when the list loaded on its own without naming it, which shows page 1.
        /// </summary>
        private int m_nRequestedPage = 0;

        void Awake()
        {
            if (m_UIInterface == null)
            {
                m_UIInterface = GetComponentInParent<UIInterface>();
            }
            if (m_PreviousButton != null)
            {
                m_PreviousButton.onClick.AddListener(OnClickPreviousPage);
            }
            if (m_NextButton != null)
            {
                m_NextButton.onClick.AddListener(OnClickNextPage);
            }
        }

        /// <summary>
        /// 页码初始化: called by the list with the total number of pages of its latest answer.
        /// The bar keeps the page it asked for, otherwise it goes back to page 1.
        /// </summary>
        public void Init(int _pages)
        {
            Debuger.Log("UITurnPage.Init() pages: " + _pages);
            m_nPageCount = _pages < 1 ? 1 : _pages;
            if (m_nRequestedPage >= 1 && m_nRequestedPage <= m_nPageCount)
            {
                m_nCurrentPage = m_nRequestedPage;
            }
            else
            {
                m_nCurrentPage = 1;
            }
            m_nRequestedPage = 0;
            RefreshUI();
        }

        /// <summary>
        /// 页码初始化 with the page the list shows (from 0), for a list that reloads a page on its
        /// own (refresh, delete).
        /// </summary>
        public void Init(int _pages, int _currentPage)
        {
            m_nRequestedPage = _currentPage + 1;
            Init(_pages);
        }

        /// <summary>
        /// 上一页 is usable above page 1, 下一页 below the last page.
        /// </summary>
        private void RefreshUI()
        {
            if (m_PageText != null)
            {
                m_PageText.text = m_nCurrentPage + "/" + m_nPageCount;
            }
            if (m_PreviousButton != null)
            {
                m_PreviousButton.interactable = m_nCurrentPage > 1;
            }
            if (m_NextButton != null)
            {
                m_NextButton.interactable = m_nCurrentPage < m_nPageCount;
            }
        }

        private void OnClickPreviousPage()
        {
            if (m_nCurrentPage > 1)
            {
                TurnToPage(m_nCurrentPage - 1);
            }
        }

        private void OnClickNextPage()
        {
            if (m_nCurrentPage < m_nPageCount)
            {
                TurnToPage(m_nCurrentPage + 1);
            }
        }

        /// <summary>
        /// Shows the new page at once and asks the list for it; the list's answer calls Init again.
        /// </summary>
        private void TurnToPage(int _page)
        {
            if (m_UIInterface == null)
            {
                Debuger.LogError("UITurnPage: 没有设置需要翻页的列表！");
                return;
            }
            m_nCurrentPage = _page;
            m_nRequestedPage = _page;
            RefreshUI();
            m_UIInterface.loadData(_page - 1);
        }
    }
}
