/*
 * Pages a virtual list with one previous button and one next button on top of UITurnPage2. Init
 * stores the page total and the current 1-based page. Each click moves the page by one,
 * re-evaluates both buttons, and asks mVirtualListUI to load the matching 0-based page. A button
 * is disabled by greying it and removing its listeners, not through interactable, so enabling it
 * re-adds exactly one listener.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

namespace ElraNix.UI
{
    //简单的翻页UI算法
    public class SimpleTurnPage : UITurnPage2
    {
        [SerializeField]
        private Image mPreviousOuterImage;
        [SerializeField]
        private VectorImage mPreviousInnerImage;
        [SerializeField]
        private Image mNextOuterImage;
        [SerializeField]
        private VectorImage mNextInnerImage;

        [SerializeField]
        private Button mSimplePreviousButton;
        [SerializeField]
        private Button mSimpleNextButton;

        [SerializeField]
        private Color m_SelectOuterColor;
        [SerializeField]
        private Color m_SelectInnerColor;

        [SerializeField]
        private Color m_UnSelectOuterColor;
        [SerializeField]
        private Color m_UnSelectInnerColor;

        /// <summary>
        /// Pages show from 1, while the list (currentNum) and the server count them from 0. With
        /// maxNum at 1 or less, both buttons start disabled.
        /// </summary>
        public override void Init(int maxNum, int currentNum)
        {
            Debuger.Log("Button page 2 , Init() maxNum: " + maxNum);
            m_nPagNum = maxNum;
            // Example: Init(5, 0) gives page 1, which disables previous and enables next.
            mCurrentSelectPageNum = currentNum + 1;
            if (mCurrentSelectPageNum > 1)
            {
                EnablePreviousButton();
            }
            else
            {
                DisablePreviousButton();
            }
            // Example: Init(3, 2) gives page 3, which is not below the total of 3, so next is
            // disabled.
            if (m_nPagNum > mCurrentSelectPageNum)
            {
                EnableNextButton();
            }
            else
            {
                DisableNextButton();
            }
        }

        void DisablePreviousButton()
        {
            mPreviousOuterImage.color = m_UnSelectOuterColor;
            mPreviousInnerImage.color = m_UnSelectInnerColor;

            // RemoveAllListeners drops only listeners added in code; listeners set in the
            // Inspector stay.
            mSimplePreviousButton.onClick.RemoveAllListeners();
        }

        void EnablePreviousButton()
        {
            mPreviousOuterImage.color = m_SelectOuterColor;
            mPreviousInnerImage.color = m_SelectInnerColor;
            // Removed first so repeated enables never stack duplicate handlers.
            mSimplePreviousButton.onClick.RemoveAllListeners();
            mSimplePreviousButton.onClick.AddListener(OnClickSimplePreviousButton);
        }

        void OnClickSimplePreviousButton()
        {
            // There is no lower bound here; the handler is attached only while the page is above
            // 1.
            mCurrentSelectPageNum--;
            if (mCurrentSelectPageNum > 1)
            {
                EnablePreviousButton();
            }
            else
            {
                DisablePreviousButton();
            }

            if (mCurrentSelectPageNum < m_nPagNum)
            {
                EnableNextButton();
            }
            else
            {
                DisableNextButton();
            }
            // Buttons are updated before the load, so they already reflect the new page.
            LoadUIListData(mCurrentSelectPageNum);
        }

        void DisableNextButton()
        {
            mNextOuterImage.color = m_UnSelectOuterColor;
            mNextInnerImage.color = m_UnSelectInnerColor;

            mSimpleNextButton.onClick.RemoveAllListeners();
        }

        void EnableNextButton()
        {
            mNextOuterImage.color = m_SelectOuterColor;
            mNextInnerImage.color = m_SelectInnerColor;

            mSimpleNextButton.onClick.RemoveAllListeners();
            mSimpleNextButton.onClick.AddListener(OnClickSimpleNextButton);
        }

        void OnClickSimpleNextButton()
        {
            // Example: with 3 pages, clicking on page 2 moves to page 3, enables previous,
            // disables next, and loads index 2.
            mCurrentSelectPageNum++;
            if (mCurrentSelectPageNum > 1)
            {
                EnablePreviousButton();
            }
            else
            {
                DisablePreviousButton();
            }

            if (mCurrentSelectPageNum < m_nPagNum)
            {
                EnableNextButton();
            }
            else
            {
                DisableNextButton();
            }
            LoadUIListData(mCurrentSelectPageNum);
        }

        void LoadUIListData(int _page)
        {
            if (mVirtualListUI != null)
            {
                // Converts the 1-based page back to the 0-based index the list uses.
                mVirtualListUI.loadData(_page - 1);
            }
        }



    }
}
