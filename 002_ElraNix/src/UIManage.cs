/*
 * Static entry point to the two furniture panels through one instance set in Awake. The show
 * methods close the panel shown before, fill and show the new one, and remember it in
 * m_pBeforeShow, so only one panel is open at a time. MenuShow always reads true and ignores
 * writes, and Show_Menu does nothing.
 */
using UIMange;
using UnityEngine;
using UnityEngine.UI;

public class UIManage : MonoBehaviour
{
    public UIFurnitureInfo m_pFurnitureInfo;
    public UIFurnitureDetailedInfo m_pFurnitureDetailedInfo;

    GameObject m_pBeforeShow;//之前正在显示的UI，使用前手动关闭上一个显示的，再显示此面板
    /// <summary>
    /// Every static member reads this, so calls before Awake throw.
    /// </summary>
    private static UIManage instance;


    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    #region 面板显示
    void CloseBeforeShow()
    {
        if (m_pBeforeShow)
        {
            m_pBeforeShow.SetActive(false);
        }
    }
    /// <summary>
    /// 家具信息面板是否显示
    /// </summary>
    public static bool FurnitureInfoShow
    {
        get
        {
            return instance.m_pFurnitureInfo.show;
        }
        set
        {
            // Toggles only the info panel and does not close or update the remembered panel.
            instance.m_pFurnitureInfo.show = value;
        }
    }
    public static void ShowFurnitureInfo(Sprite info, Vector3 pos)
    {
        instance.CloseBeforeShow();

        instance.m_pFurnitureInfo.show = true;
        instance.m_pFurnitureInfo.ShowInfo(info);
        instance.m_pFurnitureInfo.ShowOnPos(pos);

        instance.m_pBeforeShow = instance.m_pFurnitureInfo.gameObject;
    }

    public static bool FurnitureDetailedInfoShow
    {
	    get
	    {
	        return instance.m_pFurnitureDetailedInfo.show;
	    }
	    set
	    {
	        // Closes the previous panel only when it is a different one, then applies value to the
	        // detailed panel.
	        if (instance.m_pBeforeShow != instance.m_pFurnitureDetailedInfo.gameObject)
	        {
	            instance.CloseBeforeShow();
	            
	        }
            instance.m_pFurnitureDetailedInfo.show = value;
        }
    }
    public static void ShowFurnitureDetailedInfo(FurnitureData furniture)
    {
        instance.CloseBeforeShow();

        instance.m_pFurnitureDetailedInfo.show = true;
        instance.m_pFurnitureDetailedInfo.Show(furniture);
        
        instance.m_pBeforeShow = instance.m_pFurnitureDetailedInfo.gameObject;
    }


    public static bool MenuShow
    {
        get
        {
            return true;
        }
        set
        {
        }
    }
    public static void Show_Menu()
    {
    }

    #endregion
}
