// Stand-in for the bl_MiniMap plugin's bl_MiniMap: a map camera that follows a target from above at DefaultHeight, kept within minHeight and maxHeight.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    /// <summary>The map camera; a Camera on this object or its children when not set.</summary>
    public Camera MMCamera;
    /// <summary>The object the map follows.</summary>
    public GameObject Target;
    /// <summary>The camera's height above the target (for an orthographic camera also its half view size).</summary>
    public float DefaultHeight = 30f;
    public float minHeight = 5f;
    public float maxHeight = 80f;

    public void SetTarget(GameObject target) { Target = target; }

    void Awake() { if (MMCamera == null) MMCamera = GetComponentInChildren<Camera>(); }

    /// <summary>After everything has moved: the camera above the target, looking straight down with north up.</summary>
    void LateUpdate()
    {
        if (Target == null || MMCamera == null) return;
        float height = Mathf.Clamp(DefaultHeight, minHeight, maxHeight);
        var p = Target.transform.position;
        MMCamera.transform.position = new Vector3(p.x, p.y + height, p.z);
        MMCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
        if (MMCamera.orthographic) MMCamera.orthographicSize = height;
    }
}
