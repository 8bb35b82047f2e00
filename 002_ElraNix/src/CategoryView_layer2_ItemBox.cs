using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row container; buttons are parented under m_children_root.
/// </summary>
public class CategoryView_layer2_ItemBox : MonoBehaviour {

    public RectTransform m_children_root;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
