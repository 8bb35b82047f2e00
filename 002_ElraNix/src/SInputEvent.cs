/*
 * Each frame, pressing Escape while the view manager is in VR mode switches to the 3D view.
 */
using UnityEngine;

public class SInputEvent : MonoBehaviour {

	void Start () {
		
	}
	
	void Update ()
    {
        //视角切换
        if(SViewManage.instance && SViewManage.instance.GetViewMode() == SViewManage.view.VR && Input.GetKeyDown(KeyCode.Escape))
        {
            SViewManage.instance.SetView(SViewManage.view.D3);
           
        }
    }
}
