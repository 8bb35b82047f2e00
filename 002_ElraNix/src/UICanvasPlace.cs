/*
 * Places a UI canvas relative to the camera or the left controller each time it is enabled.
 * OnEnable copies the inspector mode into the actual mode and calls PlaceCanvas once. Left-hand
 * mode falls back to worldSpace when the controller is missing or inactive. Update only turns the
 * canvas to the camera's yaw in lookAtCamera mode, and PlaceCanvas sets no position for that mode.
 */
using UnityEngine;

public class UICanvasPlace : MonoBehaviour
{
    public enum placeRules
    {
        forworld,
        down,
        worldSpace,
        handLeft,
        lookAtCamera
    }
    //最终定位类型
    [SerializeField]
    placeRules m_vDefFollowMode = placeRules.handLeft;
    //实际定位类型
    placeRules m_vActualPlaceRules;

    //视角前方距离
    [SerializeField]
    float m_fForward = 1;

    //高度
    [SerializeField]
    float m_fHight;
    //左手物体
    [SerializeField]
    GameObject m_pHandLeft;
    void Start()
    {
        if(!m_pHandLeft)
        {
            // Looked up by name only if not set in the inspector; if not found, handLeft placement
            // falls back to worldSpace.
            m_pHandLeft = GameObject.Find("Controller (left)");
        }
    }


    void Update()
    {
        UpdateRotation();
    }
    void OnEnable()
    {
        m_vActualPlaceRules = m_vDefFollowMode;
        PlaceCanvas();
    }
    void UpdateRotation()
    {
        // Checks the inspector mode, not the actual mode, and copies only yaw so the canvas stays
        // upright.
        if (m_vDefFollowMode == placeRules.lookAtCamera)
        {
            Vector3 angle = new Vector3(0, MainCamera.mainCamera.transform.eulerAngles.y, 0);
            transform.eulerAngles = angle;
        }

    }
    void PlaceCanvas()
    {
        //如果是地图就放在相机下方
        if (m_vActualPlaceRules == placeRules.down)
        {
            transform.eulerAngles = new Vector3(90, 0, 0);
            // Faces down, 0.5 below the camera and 0.2 along world forward (not camera forward),
            // then parented so it follows the camera.
            transform.position = MainCamera.mainCamera.transform.position + Vector3.down * 0.5f + Vector3.forward * 0.2f;
            transform.SetParent(MainCamera.mainCamera.transform);
            return;
        }
        //如果是需要显示其他的UI，放在相机前面*******
        else if (m_vActualPlaceRules == placeRules.forworld)
        {
            // m_fForward along the camera's view, with the camera's rotation, parented so it stays
            // in view.
            transform.position = MainCamera.mainCamera.transform.position + MainCamera.mainCamera.transform.forward * m_fForward;
            transform.rotation = MainCamera.mainCamera.transform.rotation;
            transform.SetParent(MainCamera.mainCamera.transform);
        }
        //如果是需要显示其他的UI，放在视线所在方向放在特定高度********
        else if (m_vActualPlaceRules == placeRules.worldSpace)
        {
            // Pitch is dropped, but forward is not renormalized, so looking down puts the canvas
            // closer. E.g. forward (0, 0.6, 0.8) with m_fForward 1 places it 0.8 ahead. It is not
            // parented and stays where placed.
            Vector3 forward = MainCamera.mainCamera.transform.forward;
            forward.y = 0;
            transform.position = MainCamera.mainCamera.transform.position + forward * m_fForward + Vector3.up * m_fHight;
            transform.eulerAngles = new Vector3(0, MainCamera.mainCamera.transform.eulerAngles.y, 0);
        }
        //如果是需要显示其他的UI，放在左手****
        else if (m_vActualPlaceRules == placeRules.handLeft)
        {
            if (m_pHandLeft && m_pHandLeft.activeInHierarchy)
            {

                Vector3 vec = Vector3.zero;

                transform.SetParent(m_pHandLeft.transform);

                RectTransform rect = GetComponent<RectTransform>();
                if (!rect)
                {
                    Debuger.LogError("Error: no RectTransform");
                    return;
                }
                // Pushes the canvas forward along the hand by half its scaled height, e.g.
                // sizeDelta.y 400 at scale 0.001 gives 0.2.
                vec.z = rect.sizeDelta.y * rect.localScale.y * 0.5f;
                vec.y = 0.02f;
                transform.localPosition = vec;

                transform.localEulerAngles = new Vector3(45, 0, 0);
                
            }
            else if (m_vActualPlaceRules == placeRules.handLeft)
            {
            	if(!m_pHandLeft||!m_pHandLeft.activeInHierarchy)
            	{
            		Debuger.LogWarning("考虑是否修改放置规则");
                    // Switches to worldSpace and places again. The recursion ends because the mode
                    // is no longer handLeft.
                    m_vActualPlaceRules = placeRules.worldSpace;
    	            PlaceCanvas();
    	        }
            }
        }
    }
}
