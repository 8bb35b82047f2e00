using UnityEngine;
using UnityEngine.UI;

public class FullViewPlane : MonoBehaviour {

    [SerializeField]
    private RawImage u_RmgView;

    public Texture _testTexture;

	// Use this for initialization
	void Start () {
        // Needs FullView.Awake to have run first, so a FullView must already be in the scene.
        FullView.instance.Init(u_RmgView,_testTexture);
    }
	
	// Update is called once per frame
	void Update () {
	}
}
