using UnityEngine;

namespace ElraNix
{
    /// <summary>
    /// Keeps every root object of its scene, inactive ones too, across scene loads: the design mode
    /// loads a house's scene (HouseDesignManager) and on leaving the "empty" scene (UIManager) in
    /// place of each other, while the main scene's managers, canvas and cameras stay.
    /// </summary>
    public class KeepOnSceneLoad : MonoBehaviour
    {
        void Awake()
        {
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                DontDestroyOnLoad(root);
            }
        }
    }
}
