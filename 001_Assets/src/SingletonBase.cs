using System;
using UnityEngine;

/// <summary>
/// 泛型单例类。
/// </summary>
/// <typeparam name="T">继承该类的子类类型。</typeparam>
public class SingletonBase<T> where T : new()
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
                // For reference types default(T) is null, so the first access creates one with the
                // parameterless constructor. A value type never equals null, so Instance stays
                // default(T).
                instance = default(T) == null ? Activator.CreateInstance<T>() : default(T);
            }
            return instance;
        }
    }
}
