using ElraNix.Pack;
using UnityEngine;

/// <summary>
/// 上帝视角相机: looks down on the whole house at an angle. SViewManage activates it and calls
/// BridView with PreSceneManager's house; the ceilings (birdViewTops) are hidden so the rooms show.
/// </summary>
public class BridViewCtrl : MonoBehaviour
{
    [SerializeField]
    private float m_fPitch = 45f;  //俯视角度
    [SerializeField]
    private float m_fMargin = 1.1f; //留边

    /// <summary>
    /// Puts the camera on the house's centre line, turned like the house and tilted m_fPitch
    /// degrees down, far enough back that the house's bounding sphere fits the view.
    /// </summary>
    public void BridView(GameObject _house)
    {
        if (_house == null)
        {
            Debuger.LogError("BridView: house is null!");
            return;
        }
        HideTops();

        Bounds _bounds = GetHouseBounds(_house);
        Camera _camera = GetComponent<Camera>();
        float _halfFov = 30f * Mathf.Deg2Rad;
        float _aspect = 1f;
        if (_camera != null)
        {
            _halfFov = _camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
            _aspect = _camera.aspect;
        }
        // The narrower of the vertical and the horizontal half angles.
        float _halfHorizontal = Mathf.Atan(Mathf.Tan(_halfFov) * _aspect);
        float _half = Mathf.Min(_halfFov, _halfHorizontal);
        float _radius = Mathf.Max(_bounds.extents.magnitude, 0.5f);
        float _distance = _radius * m_fMargin / Mathf.Sin(_half);

        Quaternion _rotation = Quaternion.Euler(m_fPitch, _house.transform.eulerAngles.y, 0f);
        transform.rotation = _rotation;
        transform.position = _bounds.center - _rotation * Vector3.forward * _distance;
        if (_camera != null)
        {
            _camera.orthographic = false;
            if (_camera.farClipPlane < _distance + _radius)
            {
                _camera.farClipPlane = _distance + _radius;
            }
        }
        Debuger.Log("BridView camera: " + transform.position + " house: " + _bounds.center);
    }

    internal static void HideTops()
    {
        if (PreSceneManager.instance == null || PreSceneManager.instance.birdViewTops == null)
        {
            return;
        }
        foreach (GameObject _top in PreSceneManager.instance.birdViewTops)
        {
            if (_top != null)
            {
                _top.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The bounds of the house's shown renderers, else of its colliders, else a 1 m box at its
    /// position.
    /// </summary>
    internal static Bounds GetHouseBounds(GameObject _house)
    {
        Renderer[] _renderers = _house.GetComponentsInChildren<Renderer>();
        if (_renderers.Length > 0)
        {
            Bounds _bounds = _renderers[0].bounds;
            for (int i = 1; i < _renderers.Length; i++)
            {
                _bounds.Encapsulate(_renderers[i].bounds);
            }
            return _bounds;
        }
        Collider[] _colliders = _house.GetComponentsInChildren<Collider>();
        if (_colliders.Length > 0)
        {
            Bounds _bounds = _colliders[0].bounds;
            for (int i = 1; i < _colliders.Length; i++)
            {
                _bounds.Encapsulate(_colliders[i].bounds);
            }
            return _bounds;
        }
        return new Bounds(_house.transform.position, Vector3.one);
    }
}
