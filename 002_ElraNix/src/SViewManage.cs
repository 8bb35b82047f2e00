/*
 * Switches the camera setup between VR, ordinary 3D, bird's-eye and overview modes, keeping one
 * current mode in m_vMode. SetView first tears down the old mode: it destroys the VR rig, its
 * input module and the SteamVR render object, or it turns off the bird's-eye or overview camera
 * and shows the ceiling objects again. It then builds the new mode. VR needs a connected headset,
 * and the two top-down modes need PreSceneManager with a house and ceiling objects, which they
 * hide. A static instance set in Awake lets input scripts call it.
 */
using ElraNix.Pack;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valve.VR;
using Wacki;

public class SViewManage : MonoBehaviour
{
    public static SViewManage instance;

    public enum view
    {
        VR, D3, BridView, Vertical                      //vr视角，3d视角，上帝视角，总览视角
    }

    [SerializeField]
    private view m_vDefViemMode = view.D3; //默认视角
    [SerializeField]
    private GameObject m_preVRView;//vr view prefab
    private GameObject m_pVRView;//vr视角
    [SerializeField]
    private GameObject m_p3DView;//3d视角
    [SerializeField]
    private BridViewCtrl m_pBridViewCamera;//上帝视角
    [SerializeField]
    private VerticalViewCtrl m_pVerticalViewCamera;//3d总览视角
    private view m_vMode = view.D3;//默认进入3D
    private LaserPointerInputModule m_pVRInput;//引导线事件处理器

    void Awake()
    {
        instance = this;
        // m_vMode starts as D3, so a D3 default returns early and leaves the 3D view as the scene
        // has it.
        SetView(m_vDefViemMode);
    }
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 设置视角
    /// </summary>
    /// <param name="mode"></param>
    public void SetView(view mode)
    {
        // Top-down modes are refused up front, before any teardown, when there is no house or no
        // ceiling objects.
        if (PreSceneManager.instance == null
            || PreSceneManager.instance.birdViewTops.Count <= 0
            || !PreSceneManager.instance.House)
        {
            if (mode == view.Vertical || mode == view.BridView)
            {
                Debuger.LogError("未发现鸟瞰对象or未设置房间吊顶");
                return;
            }

        }
        Debuger.Log("set view mode : " + mode.ToString());
        Debuger.Log("m_vMode : " + m_vMode);
        if (mode == m_vMode)
        {
            return;
        }
        //关闭原来视角--清除资源
        if (m_vMode == view.VR)//vrview destroy
        {
            if (m_pVRView)
            {
                // DestroyImmediate removes the rig, the input module and the SteamVR render object
                // within this call, before the new view is built.
                DestroyImmediate(m_pVRView);
            }

            if (m_pVRInput)
            {
                DestroyImmediate(m_pVRInput);
            }

            if (SteamVR_Render.instance && SteamVR_Render.instance.gameObject)
            {
                DestroyImmediate(SteamVR_Render.instance.gameObject);
            }
        }
        else if (m_vMode == view.BridView || m_vMode == view.Vertical)
        {
            if (m_vMode == view.BridView)
            {
                m_pBridViewCamera.gameObject.SetActive(false);
            }
            else if (m_vMode == view.Vertical)
            {
                m_pVerticalViewCamera.gameObject.SetActive(false);
            }


            if (PreSceneManager.instance == null
                || PreSceneManager.instance.birdViewTops.Count <= 0
                || !PreSceneManager.instance.House)
            {
                Debuger.LogError("未发现鸟瞰对象or未设置房间吊顶");
                SetViewFailed();
                return;
            }

            foreach (var top in PreSceneManager.instance.birdViewTops)
            {
                if (top != null)
                {
                    top.SetActive(true);
                    Debuger.Log("set top wall true! Maybe error here!");
                }
            }
        }
        //设置视角
        if (IsConnectVIVE() && mode == view.VR)
        {
            // -1 restores the platform's default frame rate instead of the 60 cap used by the
            // other modes.
            Application.targetFrameRate = -1;
            EventSystem _es = FindObjectOfType<EventSystem>();
            if (!_es)
            {
                Debuger.LogError("未发现EventSystem组件");
                SetViewFailed();
                return;
            }

            // The module is kept in m_pVRInput so that the VR teardown can remove it later.
            m_pVRInput = _es.gameObject.AddComponent<LaserPointerInputModule>(); //添加事件处理器
            m_pVRView = Instantiate(m_preVRView);
            m_pVRView.transform.position = Vector3.zero;


            // The rig and the SteamVR render object survive scene loads, so only leaving VR
            // through SetView destroys them.
            DontDestroyOnLoad(m_pVRView);
            DontDestroyOnLoad(SteamVR_Render.instance.gameObject);

        }

        else if (mode == view.BridView || mode == view.Vertical)
        {
            Application.targetFrameRate = 60;

            if (PreSceneManager.instance == null
               || PreSceneManager.instance.birdViewTops.Count <= 0
               || !PreSceneManager.instance.House)
            {
                Debuger.LogError("未发现鸟瞰对象or未设置房间吊顶");
                SetViewFailed();
                return;
            }

            foreach (GameObject top in PreSceneManager.instance.birdViewTops)
            {
                // Ceilings are hidden so the top-down camera can see into the rooms; leaving the
                // mode shows them again.
                top.SetActive(false);
            }

            //如果上次设置的是3D--关闭3d
            if (m_vMode == view.D3)
            {
                Application.targetFrameRate = 60;
                Debuger.Log("set view mode : " + mode.ToString());
                m_p3DView.SetActive(false);
            }

            if (mode == view.BridView)
            {
                Application.targetFrameRate = 60;
                m_pBridViewCamera.gameObject.SetActive(true);
                m_pBridViewCamera.BridView(PreSceneManager.instance.House);
            }
            else if (mode == view.Vertical)
            {
                Application.targetFrameRate = 60;
                m_pVerticalViewCamera.gameObject.SetActive(true);
                m_pVerticalViewCamera.VerticalView(PreSceneManager.instance.House);
            }
        }
        else if (mode == view.D3 || mode == view.VR)
        {
            Application.targetFrameRate = 60;
            m_p3DView.SetActive(true);
            // VR without a headset shows the 3D view, and 3D is the mode then.
            mode = view.D3;
        }
        m_vMode = mode;
    }

    /// <summary>
    /// 视角设置失败--回到3D视角
    /// </summary>
    private void SetViewFailed()
    {
        Debuger.LogError("视角设置失败");
        m_p3DView.SetActive(false);
        SetView(view.D3);
    }

    /// <summary>
    /// 返回当前视角
    /// </summary>
    /// <returns></returns>
    public view GetViewMode()
    {
        return m_vMode;
    }

    /// <summary>
    /// 判断是否链接VR设备
    /// </summary>
    /// <returns></returns>
    public bool IsConnectVIVE()
    {
        EVRInitError eError = EVRInitError.None;
        // Each call initialises OpenVR as a scene application; any error code other than None
        // counts as no headset.
        OpenVR.Init(ref eError, EVRApplicationType.VRApplication_Scene);

        if (eError != EVRInitError.None)
        {
            Debuger.Log("VR设备未连接");
            return false;
        }
        else
        {
            Debuger.Log("VR设备已连接");
            return true;
        }
    }
}
