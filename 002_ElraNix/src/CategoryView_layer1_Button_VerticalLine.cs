using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colored line beside a first-level button; m_image comes from the same object.
/// </summary>
public class CategoryView_layer1_Button_VerticalLine : MonoBehaviour {

    public Image m_image;

    public void SetColor(Color color)
    {
        if (m_image != null)
        {
            // Copies only RGB, so alpha is always 1 whatever the passed color holds.
            m_image.color = new Color(color.r, color.g, color.b);
        }
    }

    void Awake()
    {
        m_image = GetComponent<Image>();
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
