using ElraNix.Pack;
using UnityEngine;

/// <summary>
/// 总览视角相机: looks straight down on the whole house, north (+z) up. SViewManage activates it
/// and calls VerticalView with PreSceneManager's house; the ceilings (birdViewTops) are hidden so
/// the rooms show.
/// </summary>
public class VerticalViewCtrl : MonoBehaviour
{
    [SerializeField]
    private float m_fMargin = 1.1f; //留边

    /// <summary>
    /// Puts the camera above the centre of the house looking down, high enough (or with an
    /// orthographic size large enough) that the house's whole floor plan fits the view.
    /// </summary>
    public void VerticalView(GameObject _house)
    {
        if (_house == null)
        {
            Debuger.LogError("VerticalView: house is null!");
            return;
        }
        BridViewCtrl.HideTops();

        Bounds _bounds = BridViewCtrl.GetHouseBounds(_house);
        Camera _camera = GetComponent<Camera>();
        float _tanHalf = Mathf.Tan(30f * Mathf.Deg2Rad);
        float _aspect = 1f;
        if (_camera != null)
        {
            _tanHalf = Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            _aspect = _camera.aspect;
        }
        // Screen up is world +z, screen right world +x.
        float _halfHeight = Mathf.Max(_bounds.extents.z, _bounds.extents.x / _aspect, 0.5f) * m_fMargin;

        float _height;
        if (_camera != null && _camera.orthographic)
        {
            _camera.orthographicSize = _halfHeight;
            _height = _bounds.extents.y + _camera.nearClipPlane + 1f;
        }
        else
        {
            _height = _halfHeight / _tanHalf;
        }

        transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        transform.position = new Vector3(_bounds.center.x, _bounds.max.y + _height, _bounds.center.z);
        if (_camera != null && _camera.farClipPlane < _height + _bounds.size.y)
        {
            _camera.farClipPlane = _height + _bounds.size.y;
        }
        Debuger.Log("VerticalView camera: " + transform.position + " house: " + _bounds.center);
    }
}
