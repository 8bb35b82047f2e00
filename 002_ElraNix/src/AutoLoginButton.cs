using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 自动登陆按钮
/// </summary>
public class AutoLoginButton : MonoBehaviour {

    /// <summary>
    /// Empty apart from an unused button field.
    /// </summary>
    Button mbutton;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
