/*
 * Root-category button: it holds one CategoryItem and shows its name. On click it fills, positions
 * and then reveals the second-level category popup, highlights only itself, and points the product
 * list at this category. A static list tracks every live button, added to in Awake and removed
 * from in OnDestroy, so highlighting can reset all the sibling buttons.
 */
using PelteVio;
using ElraNix;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CategoryView_layer1_Button : MonoBehaviour {

    private static List<CategoryView_layer1_Button> instances = new List<CategoryView_layer1_Button>();
    
    CategoryItem categoryData;

    public CategoryView_layer1_Button_VerticalLine verticalLine;

    Text m_Text;

    public Color backColor;
    public Color foceColor;
    
    public void setCategoryData(CategoryItem data)
    {
        categoryData = data;
        // m_Text is assigned in Awake, so this only works once Awake has run; Instantiate runs
        // Awake first on an active prefab.
        m_Text.text = data.name;
    }

    public void OnClick()
    {
        Debuger.Log("OnClick");
      
        // SetDatas ends by deactivating the popup, so Show is delayed through the coroutine and
        // runs after this data and position setup.
        VRRoomMainUI2.instance.m_pCategoryView_layer2.SetDatas(categoryData);
         VRRoomMainUI2.instance.m_pCategoryView_layer2.SetPosition( this.transform);

        StartCoroutine( ShowLayer2() );
       
        
        setHighlightOnlyMe();
    

        if(ProductListUI2.instance != null)
        {
            //模式切换到 产品 (from the favourites only: in product mode the call toggles the list away)
            if (ProductListUI2.instance.DisplayFavorList)
                ProductListUI2.instance.OnClickDisplayProductButton();

            //产品具有选中的标签   而分类中没有选中的标签 因此需要清除
            if (ProductListUI2.instance.m_SelectedAdaptiveLabelView != null)
            {
                ProductListUI2.instance.m_SelectedAdaptiveLabelView.ReleaseSelectedState();
            }

            // Filters the product list by this root category id, then clears both the search box
            // text and the stored search name before reloading, so an earlier keyword does not
            // narrow the new category.
            ProductListUI2.instance.setSearchStyle(categoryData.id);
            SearchView2.instance.m_InputField.text = string.Empty;
            Debuger.Log("########设置搜索框");


            ProductListUI2.instance.SetSearchName(string.Empty);
         
            ProductListUI2.instance.loadData();

        }
    }

    public void setHighlight(bool state)
    {
        if (state)
        {
            m_Text.color = foceColor;
            verticalLine.SetColor(foceColor);
        }
        else
        {
            m_Text.color = backColor;
            verticalLine.SetColor(backColor);


        }
    }

    public void setHighlightOnlyMe()
    {
        foreach (CategoryView_layer1_Button item in instances)
        {
            item.setHighlight(false);
        }

        setHighlight(true);
    }


    public static void setAllHighlight(bool state)
    {
        foreach (CategoryView_layer1_Button item in instances)
        {
            item.setHighlight(state);
        }
    }


    #region Unity回调
    
    IEnumerator ShowLayer2()       //这模拟浏览器将鼠标Hover到标题上的情况
    {
        yield return new WaitForSeconds(0.1f);
        CategoryView_layer2.instance.Show();
    }

    void Awake()
    {
        m_Text = GetComponentInChildren<Text>();
        verticalLine = GetComponentInChildren<CategoryView_layer1_Button_VerticalLine>();
        setHighlight(false);

        instances.Add(this);
    }

    // Use this for initialization
    void Start () {
		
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
