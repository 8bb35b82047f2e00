/*
 * Finds and caches a loaded object of type T on first access. If none exists, it logs an error and
 * returns null, and the search runs again on the next access.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 泛型单例类。
/// </summary>
/// <typeparam name="T">继承该类的子类类型。</typeparam>
public class Singleton<T> : Object where T : Object
{
    /// <summary>
    /// 实例。
    /// </summary>
    private static T instance;

    /// <summary>
    /// 获得唯一实例。
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    Debug.LogError("An instance of " + typeof(T) +
                     " is needed in the scene, but there is none.");
                }
            }
            return instance;
        }
    }
}
