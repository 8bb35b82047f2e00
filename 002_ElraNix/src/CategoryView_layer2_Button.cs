/*
 * Second-level category button: it stores a CategoryItem and measures its label width from font
 * glyph advances, so the popup can wrap rows and the LayoutElement can size it. On click it
 * filters the product list by this category and hides the popup. A static list of live instances
 * lets a click remove the highlight from every other button.
 */
using PelteVio;
using ElraNix;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CategoryView_layer2_Button : MonoBehaviour {

    private static List<CategoryView_layer2_Button> instances = new List<CategoryView_layer2_Button>();
    


    CategoryItem categoryData;

    Text m_Text;

    LayoutElement mLayoutElement;

    float time;

    public Color backColor;
    public Color foceColor;

    public float getMyWidth()
    {
        string categoryName =  categoryData.name;

        m_Text.text = categoryName;

        // Makes the glyphs available in the font texture at this size so GetCharacterInfo returns
        // their metrics; the style is always measured as Normal.
        m_Text.font.RequestCharactersInTexture(categoryName, m_Text.fontSize, FontStyle.Normal);

        CharacterInfo characterInfo;
        float width = 0;
        for (int n = 0; n < categoryName.Length; n++)
        {
            //每个字符的info信息
            m_Text.font.GetCharacterInfo(categoryName[n], out characterInfo, m_Text.fontSize);

            //将宽度递增
            width += characterInfo.advance;
        }

        // Adds 10 units of padding: four glyphs with an advance of 14 each give 56 + 10 = 66.
        return width + 10;
    }
    
    public void setCategoryData(CategoryItem data)
    {
        categoryData = data;
        m_Text.text = data.name;
    }

    #region UNITY回调

    void Awake()
    {
        m_Text = GetComponentInChildren<Text>();
        mLayoutElement = GetComponent<LayoutElement>();
        instances.Add(this);

        setHighlight(false);
    }

    public void setHighlight(bool state)
    {
        if (state)
        {
            m_Text.color = foceColor;
        }
        else
        {
            m_Text.color = backColor;
        }
    }

    public void setHighlightOnlyMe()
    {
        foreach (CategoryView_layer2_Button item in instances)
        {
            item.setHighlight(false);
        }

        setHighlight(true);
    }



    public void OnClick()
    {
        setHighlightOnlyMe();



        if (ProductListUI2.instance != null)
        {
            //产品具有选中的标签   而分类中没有选中的标签 因此需要清除
            if (ProductListUI2.instance.m_SelectedAdaptiveLabelView != null)
            {
                ProductListUI2.instance.m_SelectedAdaptiveLabelView.ReleaseSelectedState();
            }

            ProductListUI2.instance.setSearchStyle(categoryData.id);
            ProductListUI2.instance.SetSearchName(string.Empty);
            ProductListUI2.instance.loadData();
        }


        // Hiding waits 0.3 s, so the new highlight stays on screen briefly.
        CategoryView_layer2.instance.Hide(0.3f);
    }

    

	// Use this for initialization
	void Start () {
        m_Text.text = categoryData.name;
        // Start runs after SetDatas has parented the button, so the row's layout receives the
        // measured width as preferredWidth.
        mLayoutElement.preferredWidth = getMyWidth();
    }

    void DoLayout()
    {
         

    }

	// Update is called once per frame
	void Update () {
		
	}

    void OnDestroy()
    {
        instances.Remove(this);
    }
    #endregion
}
