/*
 * Gives static access to the object tagged MainCamera, looking it up once and again only after the
 * cached object is gone.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    private static GameObject s_pMainCamera;//主相机对象

    public static GameObject mainCamera
    {
        get
        {
            // Unity's destroyed-object check also fires here, so a destroyed camera is looked up
            // afresh.
            if (!s_pMainCamera)
            {
                s_pMainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            }
            if (!s_pMainCamera)
            {
                Debuger.LogError("未找到相机对象");
                return null;
            }
            return s_pMainCamera;
        }
    }
    void Awake()
    {

    }

	void Update () 
    {
	
	}
}
