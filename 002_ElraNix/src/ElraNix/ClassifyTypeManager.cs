/*
 * Drives a row of first-level category buttons. InitClassifyButtons gives each button the category
 * data so it can resolve its own type id, and wires its click to setCurrentSelectedClassifyButton.
 * It then selects the first button that resolved. Selection keeps one current button, clears the
 * previous one's highlight, switches the category panel to the new type id and has the new button
 * load its product list. Init must run before the other entry points, because they rely on each
 * button's resolved state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ElraNix
{
    using DataNotConfuser;
    public class ClassifyTypeManager : UISelectedManager
    {
		[SerializeField]
		private List<ClassifyTypeSelectedButton> m_SelectedButtonList;

		private ClassifyTypeSelectedButton m_CurrentClassifyButton;
		[SerializeField]
		private ProductListUI m_ProductListUI;
		[SerializeField]
		private ProductCategoryUI m_ProductCatoryUI;

		public void InitClassifyButtons(ProductCategoryData _productCategoryData)
		{
			int menuButtonCount = m_SelectedButtonList.Count;

			for (int i = 0; i < menuButtonCount; ++i)
			{
				ClassifyTypeSelectedButton _button = m_SelectedButtonList[i];
				
				_button.SetTypeId(m_ProductListUI,_productCategoryData);
                // Clearing first keeps repeated Init calls from stacking handlers, so one click
                // selects only once.
                _button.m_ClassifyButton.onClick.RemoveAllListeners();
                // _button is declared inside the loop, so each lambda captures its own button
                // rather than the last one.
                _button.m_ClassifyButton.onClick.AddListener(() =>
                {
                    setCurrentSelectedClassifyButton(_button);
                });
            }
            
			// Runs after every button is bound, so the scan sees the final resolved states; if no
			// button resolved, nothing is selected.
			for (int i = 0; i < menuButtonCount; ++i)
			{
				if (m_SelectedButtonList[i].IsTypeIdExist())
				{
					setCurrentSelectedClassifyButton(m_SelectedButtonList[i]);
					break;
				}
			}

        }


        //在家装大厅选择品类后重置第一级分类
        public void ReloadFirstType()
        {
            int menuButtonCount = m_SelectedButtonList.Count;
            for (int i = 0; i < menuButtonCount; ++i)
            {
                if (m_SelectedButtonList[i].IsTypeIdExist())
                {
                    setCurrentSelectedClassifyButton(m_SelectedButtonList[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-resolved scan as ReloadFirstType; if that button is already current, only its
        /// data reloads.
        /// </summary>
        public void RefreshUI()
        {
            int buttonCount = m_SelectedButtonList.Count;

            for (int i = 0; i < buttonCount; ++i)
            {
                if (m_SelectedButtonList[i].IsTypeIdExist())
                {
                    setCurrentSelectedClassifyButton(m_SelectedButtonList[i]);
                    break;
                }
            }

        }

        public void setCurrentSelectedClassifyButton(ClassifyTypeSelectedButton _ClassifyTypeSelectedButton)
        {

            Debuger.LogError("Click Button" + _ClassifyTypeSelectedButton.m_Name_Text.text.ToString());
            // Re-clicking the current button only reloads its list; the category panel is not
            // redrawn.
            if (m_CurrentClassifyButton == _ClassifyTypeSelectedButton)
            {
                m_CurrentClassifyButton.OnClickLoadData();
                return;
            }

            if (m_CurrentClassifyButton != null)
            {
                m_CurrentClassifyButton.setSelectedState(false);
            }

            m_CurrentClassifyButton = _ClassifyTypeSelectedButton;

            // A button that found no match still becomes current and its predecessor is
            // unhighlighted, but nothing is displayed or loaded.
            if (m_CurrentClassifyButton.IsTypeIdExist())
            {
                m_ProductCatoryUI.DisplayByCateId(m_CurrentClassifyButton.m_TypeId);
                m_CurrentClassifyButton.OnClickLoadData();
            }

        }


    }
}
