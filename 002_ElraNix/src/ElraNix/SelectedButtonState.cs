/*
 * Recolors a set of Text and Image components between selected and unselected colors and records
 * which state was applied last. setSelectedState, the UISelectedState override, routes to Select
 * or UnSelected, and SelectedState reports the recorded flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace ElraNix
{
    public class SelectedButtonState : UISelectedState
    {
        [SerializeField]
        private List<Text> m_TextList;
        [SerializeField]
        private List<Image> m_ImageList;

        [SerializeField]
        private Color m_TextSelectedColor;
        [SerializeField]
        private Color m_TextUnSelectedColor;

        [SerializeField]
        private Color m_ImageSelectedColor;
        [SerializeField]
        private Color m_ImageUnSelectedColor;

        /// <summary>
        /// False until Select is first called; it tracks the last call, not the current colors.
        /// </summary>
        bool mIsSelected = false;

        public override void setSelectedState(bool isSelected)
        {
            if (isSelected)
            {
                Select();
            }
            else
            {
                UnSelected();
            }
        }


        public void Select()
        {
            // The same counter is reused for the image loop; an empty list simply skips its loop.
            int _textNum = m_TextList.Count;
            for (int i = 0; i < _textNum; i++)
            {
                m_TextList[i].color = m_TextSelectedColor;
            }


            _textNum = m_ImageList.Count;
            for (int i = 0; i < _textNum; i++)
            {
                m_ImageList[i].color = m_ImageSelectedColor;
            }

            mIsSelected = true;
        }

        public void UnSelected()
        {
            int _textNum = m_TextList.Count;
            for (int i = 0; i < _textNum; i++)
            {
                m_TextList[i].color = m_TextUnSelectedColor;
            }

            // Mirrors Select with the unselected colors for both lists.
            _textNum = m_ImageList.Count;
            for (int i = 0; i < _textNum; i++)
            {
                m_ImageList[i].color = m_ImageUnSelectedColor;
            }

            mIsSelected = false;
        }

        public bool SelectedState()
        {
            return mIsSelected;
        }

    }
}
