/*
 * Loads the Image's sprite from Resources by name each time the object is enabled, and clears and
 * unloads it on disable, so the sprite is held only while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 加载显示直接资源下资源
/// </summary>
public class ImageResourcesLoad : MonoBehaviour {

    [SerializeField]
    private string m_ResourcesName;

    [SerializeField]
    private Image m_Image;

    private Texture m_Texture2D;

    

    public void OnDisable()
    {
        Sprite sprite = m_Image.sprite;

        m_Image.sprite = null;
        Resources.UnloadAsset(sprite);
    }

    public void OnEnable()
    {
        Debuger.Log("OnEnable!!!");
        Debuger.Log("Load Sprite: " + m_ResourcesName);

        m_Image.sprite = Resources.Load<Sprite>(m_ResourcesName);
        Debuger.Log("m_ResourcesName: " + m_ResourcesName);
    }



}
