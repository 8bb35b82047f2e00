/*
 * Controls the mall panel through a static instance set in Awake. Show activates the panel and
 * colours the mall tab as selected after a 0.1 s delay. It then asks GalbevelUIManager to destroy
 * the "BigHouseInfoView" UI, closes the design list, clears the search and reloads the products.
 * Hide greys both tabs and deactivates the panel, and each enable hides the product details view.
 */
using System.Collections;
using System.Collections.Generic;

using PelteVio;
using ElraNix;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商城面板 控制器
/// </summary>
public class MallListPanel2 : MonoBehaviour {

    public static MallListPanel2 instance = null;

    void Awake()
    {
        instance = this;
    }

    [SerializeField]
    private Text mMallText;

    [SerializeField]
    private Text mYangBanText;

    [SerializeField]
    private Image mMallIcon;

    [SerializeField]
    private Image mYangBanIcon;

    [SerializeField]
    private Color mSelectedColor;

    [SerializeField]
    private Color mUnSelectedColor;

    public ProductDetailsUI2 mProductDetailsUI2;

    public SmallFurnitureInfoView2 mSmallFurnitureInfoViews2;

    public void OnEnable()
    {
        mProductDetailsUI2.gameObject.SetActive(false);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        // The text and icons of both tabs go to the unselected colour, so the next Show starts
        // from a neutral state before its delayed recolour.
        mMallText.color = mUnSelectedColor;

        mYangBanText.color = mUnSelectedColor;

        mMallIcon.color = mUnSelectedColor;

        mYangBanIcon.color = mUnSelectedColor;

        gameObject.SetActive(false);

    }

    IEnumerator WaitChangeColor()
    {

        Debuger.LogError("Change Color!");
        yield return new WaitForSeconds(0.1f);


        mMallText.color = mSelectedColor;

        mYangBanText.color = mUnSelectedColor;

        mMallIcon.color = mSelectedColor;

        mYangBanIcon.color = mUnSelectedColor;

    }
    public void Show()
    {   
        // Activation has to come first, because a coroutine cannot be started on an inactive
        // GameObject.
        gameObject.SetActive(true);

        StartCoroutine(WaitChangeColor());

        GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView", 0);
        DesignListUI2.instance.CloseUI();

        SearchView2.instance.m_InputField.text = string.Empty;
        ProductListUI2.instance.SetSearchName(string.Empty);
      ProductListUI2.instance.loadData();
    }


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
