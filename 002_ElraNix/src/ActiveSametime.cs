using UnityEngine;

/// <summary>
/// Keeps obj's active state matching this object's.
/// </summary>
public class ActiveSametime : MonoBehaviour {
    [SerializeField]
    private GameObject obj;

    public void OnDisable()
    {
        // Runs on every disable, so obj must be assigned or this throws.
        obj.SetActive(false);
    }
    public void OnEnable()
    {
        obj.SetActive(true);
    }
}
