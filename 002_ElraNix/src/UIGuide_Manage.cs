/*
 * Drives the tutorial hints: a top-left text and three controller hints. Guide(mode) fills the
 * texts for one mode only when hints are enabled and none is showing. Update counts time while a
 * mode is active and closes everything after 8 seconds. The T key toggles the static enable flag,
 * and turning it off closes at once.
 */
using UnityEngine;
using UIMange.Guide;

public class UIGuide_Manage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so static callers get the most recently awakened manager.
    /// </summary>
    public static UIGuide_Manage instance;

    [SerializeField]
    /// <summary>
    /// 左上角提示
    /// </summary>
    UIGuide_Prompt m_pGuidePrompt;
    /// <summary>
    /// 触摸版提示
    /// </summary>
    [SerializeField]
    UIGuide_HandPrompt m_pGuideTrackpad;
    /// <summary>
    /// 扳机按钮提示
    /// </summary>
    [SerializeField]
    UIGuide_HandPrompt m_pGuideTrigger;
    /// <summary>
    /// 抓取按钮提示
    /// </summary>
    [SerializeField]
    UIGuide_HandPrompt m_pGudieGrip;
    /// <summary>
    /// Static, so turning hints off with T also suppresses Guide calls made from elsewhere.
    /// </summary>
    public static bool s_bIsOpen=true;
    //提示类型
    public enum prompt
    {
        no,
        move,
        watchFurnitureInfo,
        UIevent,
        grabFurniture,
        ungrabFurniture,
        watchAndGrabFurniture
    }
    //当前提示的类型
    prompt m_vPromptMode;
    //当前提示已完成秒数（到了一定秒会关闭）
    float m_fGuideTime = 0;
    void Awake()
    {
        instance = this;
        // Hides every hint at startup. A failure, for example an unassigned reference, is logged
        // instead of aborting Awake.
        try
        {
            Close();
        }
        catch
        {
            Debuger.LogError("关闭提示失败");
        }
    }
    void Start()
    {
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.T))
        {
                s_bIsOpen = !s_bIsOpen;
            // Turning hints back on shows nothing until the next Guide call.
            if(!s_bIsOpen)
            {
                Close();
            }
        }
        if (s_bIsOpen)
        {
            if (m_vPromptMode != prompt.no)
            {
                // The timer runs only while a mode is active and hints are enabled.
                m_fGuideTime += Time.deltaTime;
            }

            // After more than 8 seconds Close resets the mode to no, so the next Guide call is
            // accepted again.
            if (m_fGuideTime > 8)
            {
                Close();
            }
        }
    }
    /// <summary>
    /// 关闭所有提示
    /// </summary>
    public void Close()
    {
        // Hides all four hints and resets mode and timer, so Guide can start a new hint right
        // away.
        m_pGuidePrompt.show = false;
        m_pGudieGrip.show = false;
        m_pGuideTrackpad.show = false;
        m_pGuideTrigger.show = false;
        m_vPromptMode = prompt.no;
        m_fGuideTime = 0;
    }
    /// <summary>
    /// 获得当前提示类型
    /// </summary>
    public prompt GetGuideMode()
    {
        return m_vPromptMode;
    }
    /// <summary>
    /// 开始引导
    /// </summary>
    public void Guide(prompt mode)
    {
        // Requests are dropped, not queued, when hints are off or another mode is showing.
        if(!s_bIsOpen)
        {
            return;
        }
        if (m_vPromptMode != prompt.no)
        {
            return;
        }
        // Given the previous check, this only rejects Guide(prompt.no).
        if(m_vPromptMode==mode)
        {
            return;
        }
        m_vPromptMode = mode;
        // The top-left text is always shown; the switch picks which texts are filled for the mode.
        m_pGuidePrompt.show = true;
        m_pGudieGrip.show = false;
        m_pGuideTrackpad.show = false;
        m_pGuideTrigger.show = false;
        //根据Mode进行显示不同提示
        switch (mode)
        {
            case prompt.move:
                m_pGuidePrompt.log = "触摸手柄进行移动";
                m_pGuideTrackpad.log = "触摸这里进行移动";
                break;
            case prompt.watchFurnitureInfo:
                m_pGuidePrompt.log = "选中并扣动扳机可查看家具信息";
                m_pGuideTrigger.log = "扣动扳机";
                break;
            case prompt.UIevent:
                m_pGuidePrompt.log = "试着使用手柄射线选中按钮，然后扣动扳机";
                m_pGuideTrigger.log = "点击这里";
                break;
            case prompt.grabFurniture:
                m_pGuidePrompt.log = "试着移动家具";
                m_pGudieGrip.log = "按着这里移动物体";
                break;
            case prompt.ungrabFurniture:
                m_pGuidePrompt.log = "试着放下家具";
                m_pGudieGrip.log = "松开放下家具";
                break;
            case prompt.watchAndGrabFurniture:
                m_pGuidePrompt.log = "选中并扣动扳机可查看家具信息\n按住手柄两侧按钮可移动家具";
                m_pGuideTrigger.log = "扣动扳机查看家具信息";
                m_pGudieGrip.log = "按着这里移动物体";
                break;
            default:
                break;
        }

    }
}
