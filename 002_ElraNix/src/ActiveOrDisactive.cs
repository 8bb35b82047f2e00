using UnityEngine;


/// <summary>
/// 用来控制显示和隐藏对象
/// </summary>
public class ActiveOrDisactive : MonoBehaviour {
    /// <summary>
    /// 制定的某个对象
    /// </summary>
    [SerializeField]
    private GameObject obj;

    /// <summary>
    /// 显示对象
    /// </summary>
    public void SetActive()
    {
        // A null object makes both methods do nothing, so the field can be left empty in the
        // inspector.
        if (obj != null)
            obj.SetActive(true);
    }

    /// <summary>
    /// 隐藏对象
    /// </summary>
    public void DisActive()
    {
        if (obj != null)
            obj.SetActive(false);
    }

}
