/*
 * Reuses instances of one prefab. Inactive copies wait in a queue under the cache parent.
 * GetObjFromPool hands out the oldest one, active and under the requested parent, and Recycle
 * takes it back deactivated. Objects leave the pool only through GetObjFromPool, and nothing here
 * destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Plugins.GalbevelExtension
{
    /// <summary>
    /// 轻量级对象池
    /// </summary>
    public class GameObjectPool
    {
        Queue<GameObject> pool;
        GameObject prefab;
        Transform cacheParent;

        public GameObjectPool(GameObject obj, Transform cacheParent, int initialCapacity)
        {
            prefab = obj;
            pool = new Queue<GameObject>(initialCapacity);
            this.cacheParent = cacheParent;
            //初始化对象池容量
            for (int i = 0; i < initialCapacity; i++)
            {
                GameObject go = GameObject.Instantiate(prefab);
                go.transform.parent = this.cacheParent;
                go.SetActive(false);
                pool.Enqueue(go);
            }
        }

        /// <summary>
        /// 获取对象池中的对象
        /// </summary>
        /// <param name="parent">对象的父容器</param>
        /// <returns></returns>
        public GameObject GetObjFromPool(Transform parent = null)
        {
            GameObject go = null;
            //当对象池中的对象数量不足时，加载新的对象
            if (pool.Count <= 0)
            {
                // An empty queue gets one fresh instance enqueued, so the Dequeue below always has
                // an object to return.
                go = GameObject.Instantiate(prefab);
                go.transform.parent = cacheParent;
                pool.Enqueue(go);
            }
            //取出对象池中的对象
            go = pool.Dequeue();
            //设置对象父容器
            go.transform.SetParent(parent);

            // A null parent, which is the default, leaves the object at the scene root.
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// 回收对象
        /// </summary>
        /// <param name="obj"></param>
        public void Recycle(GameObject obj)
        {
            // Returned objects join the back of the queue, so reuse is first in, first out.
            obj.transform.SetParent(cacheParent);
            obj.SetActive(false);
            pool.Enqueue(obj);
        }
    }
}
