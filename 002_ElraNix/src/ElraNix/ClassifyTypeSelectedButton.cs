/*
 * One first-level category button. SetTypeId matches the button's visible label against the
 * category list to pick a type id, and records whether a match was found. OnClickLoadData uses
 * that id to query the product list and highlight the button. IsTypeIdExist exposes the match
 * result to the manager that owns the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElraNix.DataNotConfuser;
using System;

namespace ElraNix
{
    public class ClassifyTypeSelectedButton : UISelectedState
    {
        public string m_TypeId;
        public Text m_Name_Text;
        [SerializeField]
        private Image m_BG_Image;
        [SerializeField]
        private ProductListUI m_ProductListUI;
        public Button m_ClassifyButton;
        private SettingState m_SettingState;

        
        /// <summary>
        /// Selection is shown only by enabling or disabling the background image.
        /// </summary>
        public override void setSelectedState(bool isSelected)
        {
            if (isSelected)
            {
                m_BG_Image.enabled = true;
            }
            else
            {
                m_BG_Image.enabled = false;
            }
        }

        public void SetTypeId(ProductListUI _ui,ProductCategoryData m_ProductCategoryData)
        {
            m_ProductListUI = _ui;
            


            int _length = m_ProductCategoryData.data.list.Count;

            string nameText = m_Name_Text.text.Trim();

            Debuger.Log("nameText: " + nameText);

            // Two labels are replaced by fixed longer names before matching; all other labels are
            // matched as trimmed.
            if (nameText.Equals("家饰"))
            {
                nameText = "家具家饰";
            }

            else if (nameText.Equals("阳台"))
            {
                nameText = "户外/阳台";
            }

            // Entries are checked in list order, exact match then substring for each entry, so an
            // earlier entry containing the label beats a later exact one: label "A" with names
            // ["AB","A"] picks "AB". An empty label matches the first entry, and an empty list
            // ends in NotFound.
            for (int i = 0; i <_length ; ++i)
            {
                if (m_ProductCategoryData.data.list[i].name.Equals(nameText))
                {
                    m_TypeId = m_ProductCategoryData.data.list[i].id;
                    m_SettingState = SettingState.Setted;
                    return;
                }

                if (m_ProductCategoryData.data.list[i].name.Contains(nameText))
                {
                    m_TypeId = m_ProductCategoryData.data.list[i].id;
                    m_SettingState = SettingState.Setted;
                    return;
                }

            }

            // m_TypeId keeps any earlier value here; only the state marks it unusable, so
            // IsTypeIdExist returns false.
            m_SettingState = SettingState.NotFound;


        }

        public void OnClickLoadData()
        {

            if (m_SettingState == SettingState.Setted)
            {
                // Search is reset to this type with an empty name before loadData(0), and the
                // highlight is set only on this success path.
                m_ProductListUI.setSearchStyle(m_TypeId);
                m_ProductListUI.SetSearchName(string.Empty);
                m_ProductListUI.loadData(0);
                this.setSelectedState(true);
                Resources.UnloadUnusedAssets();
                GC.Collect();
                Debuger.Log("UnloadUnusedAssets!");
            }
            else
            {
                Debuger.LogError("Parameter is not setting !");
            }


        }

        public bool IsTypeIdExist()
        {

            if (m_SettingState == SettingState.Setted)
            {
                return true;
            }

            return false;
        }



    }


}
