/*
 * Second-level category popup, reached through a static instance set in Awake. SetDatas destroys
 * the old child buttons, then flows new CategoryView_layer2_Button objects into pre-made row boxes
 * by their measured width, wrapping when a row would reach LineWidth, and leaves the popup
 * inactive. SetPosition lines it up vertically with the clicked root button, and Show activates it
 * again. Each activation starts a 0.5 s check that hides the popup unless the pointer has entered,
 * and leaving the popup hides it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;


public class CategoryView_layer2 : MonoBehaviour ,IPointerEnterHandler,IPointerExitHandler{

    public static CategoryView_layer2 instance;

    RectTransform rectTransform;

    public CategoryView_layer2_Button buttonPrefab;

    public CategoryView_layer2_ItemBox itemBoxPrefab;


    public int LineWidth = 170;

    [SerializeField]
    List<CategoryView_layer2_ItemBox> lineboxs = new List<CategoryView_layer2_ItemBox>();



    public RectTransform lineBoxRoot;

    public void SetDatas(CategoryItem data)
    {
        print("******************当前数据量=" + data.cat_id.Count);
        for (int i = 0; i < lineboxs.Count; i++)
        {
            for (int j = 0; j < lineboxs[i].m_children_root.childCount; j++)
            {
                Destroy( lineboxs[i].m_children_root.GetChild(j).gameObject); 
            }
        }


        float currentRowWidth = 0;  //当前行已有宽度
        int currentLineIndex = 0;

        foreach (CategoryView_layer2_ItemBox item in lineboxs)
        {
            item.gameObject.SetActive(false);
        }

        foreach (var item in data.cat_id)
        {
            CategoryView_layer2_Button button = Instantiate(buttonPrefab);
            button.setCategoryData(item);
            float width = button.getMyWidth();

            lineboxs[currentLineIndex].gameObject.SetActive(true);

            // The test is strictly less-than: with LineWidth 170, a row already holding 100 takes
            // a 60-wide button (160) but sends a 70-wide one (170) to the next row, where that
            // width starts the new count.
            if (currentRowWidth + width < LineWidth)
            {
                currentRowWidth += width;
                button.transform.SetParent(lineboxs[currentLineIndex].m_children_root);
            }
            else
            {
                //换行
                currentRowWidth = width;
                currentLineIndex++;
                lineboxs[currentLineIndex].gameObject.SetActive(true);
                button.transform.SetParent(lineboxs[currentLineIndex].m_children_root);
            }
        }

        // The popup is left inactive here; Show enables it again, which also starts the auto-hide
        // check in OnEnable.
        gameObject.SetActive(false);
    }


    public void SetPosition(Transform button)
    {
        //获取锚点坐标
        float x = rectTransform.anchoredPosition.x;

        //获取推钱按钮的Y轴坐标
        float y = button.GetComponent<RectTransform>().anchoredPosition.y;

        //减去自身高度
        y = y - rectTransform.sizeDelta.y;
        // Worked example: a button y of -200 and a popup height of 300 give -200 - 300 + 50 =
        // -450, and x keeps its current value.
        y += 50;


        Debuger.Log("  当前高度为=========== " + y);
        rectTransform.anchoredPosition = new Vector2(x, y);


    }

    public void Show()
    {
        gameObject.SetActive(true);
        showTime = 0.5f;
    }


    IEnumerator hide(float wait)
    {
        yield return new WaitForSeconds(wait);

        gameObject.SetActive(false);
    }

    public void Hide( float wait = 0)
    {
       StartCoroutine( hide(wait) );
    }

    IEnumerator fade(float time =0.3f)
    {
        UnityEngine.UI.Image image =  GetComponent<UnityEngine.UI.Image>();
        
        float original_alpha = image.color.a;

        float dAlpha = original_alpha / 10f;  //每一步减去的alpha

        // Ten equal steps: with the default 0.3 s each wait is 0.03 s, and alpha drops by a tenth
        // of its starting value per step.
        float dTime = time / 10;

        Color _color = image.color;

        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForSeconds(dTime);
            _color.a -= dAlpha;
            image.color = _color;
        }

        // Alpha is set back to its starting value before deactivation, so the popup is not
        // transparent the next time Show enables it.
        _color.a = original_alpha;
        image.color = _color; 

        this.gameObject.SetActive(false);
    }

    public void Fade_Hide(float time = 0.3f)
    {
        StartCoroutine(fade(time));
       
    }



    #region Unity回调

    void Awake()
    {
        Debuger.LogError("CategoryView_layer2.instance init!");

        instance = this;
        rectTransform = GetComponent<RectTransform>();

       
    }

    // Use this for initialization
    void Start () {
		
	}

    void OnEnable()
    {
        StartCoroutine(AutoHide());
    }

    IEnumerator AutoHide()
    {
        yield return new WaitForSeconds(0.5f);

        // Hides only if the pointer has not entered within 0.5 s of enabling; once the pointer is
        // inside, closing depends on OnPointerExit.
        if (IsPointerEnter == false)
        {
            Hide(0);
        }
    }
    #endregion


    int showTimes;

    bool IsPointerEnter = false;

    float showTime = 1.5f;

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsPointerEnter = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Hide(0);
        IsPointerEnter = false;
    }

}
