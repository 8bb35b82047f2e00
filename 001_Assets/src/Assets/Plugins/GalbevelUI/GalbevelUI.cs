/*
 * Abstract base for UI pieces. Each instance has a string-keyed value bag, exposed through the
 * indexer, and runs its Init in Awake. A static factory loads prefabs of a UI type from Resources,
 * picks one by theme name and returns a new instance of it.
 */
using Assets.Plugins.GalbevelUI.Interface;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Plugins.GalbevelUI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class GalbevelUI : MonoBehaviour, IGalbevelUI
    {
        /// <summary>
        /// Theme that Create looks for when no theme is passed; while it is null, only prefabs
        /// whose ThemName is null match it.
        /// </summary>
        public static string DefaultThemName=null;

        public string ThemName;

        private Dictionary<string, object> localResources = new Dictionary<string, object>();
        /// <summary>
        /// Setting a key adds or replaces its value; reading a missing key gives null, so a caller
        /// that casts to a value type must set the key first.
        /// </summary>
        public object this[string key]
        {
            set
            {
                if (!localResources.ContainsKey(key))
                {
                    localResources.Add(key, value);
                }
                else
                {
                    localResources[key] = value;
                }
            }

            get
            {
                if (!localResources.ContainsKey(key))
                {
                    return null;
                }
                else
                {
                    return localResources[key];
                }
            }
        }

        /// <summary>
        /// 子组件的初始化
        /// </summary>
        public abstract void Init();


        /// <summary>
        /// Awake runs Init, so every subclass has its components set up before Start.
        /// </summary>
        public virtual void Awake()
        {
            Init();
        }
        public virtual void Start()
        {

        }
        public virtual void Update()
        {

        }

        public virtual void UpdateUI()
        {

        }

        /// <summary>
        /// Returns only the loaded prefabs whose asset name equals the type name and whose
        /// hideFlags are exactly HideInHierarchy.
        /// </summary>
        public static T[] FindPrefab<T>(string prefabPath = "") where T : GalbevelUI
        {
            List<T> activeUIs = new List<T>();
            List<T> hideUIs = new List<T>();

            T[] results = Resources.LoadAll<T>(prefabPath);

            foreach (var result in results)
            {
                if (result.name == typeof(T).Name)
                {
                    if (result.hideFlags == HideFlags.HideInHierarchy)
                    {
                        activeUIs.Add(result);
                    }
                    else
                    {
                        hideUIs.Add(result);

                    }
                }
            }

            return activeUIs.ToArray();


        }
        /// <summary>
        /// Choice by theme: with no theme given, the default theme is tried first and then a null
        /// or empty ThemName; with a theme given, only an exact ThemName match counts; if nothing
        /// matches, it throws.
        /// </summary>
        public static T Create<T>(string themName = null, string prefabPath = "") where T : GalbevelUI
        {
            var results = FindPrefab<T>();

            T ui = null;
            if (themName == null)
            {
                // The loop does not stop at a match, so the last match in load order wins.
                foreach (var result in results)
                {
                    if (result.ThemName == GalbevelUI.DefaultThemName)
                    {
                        ui = result;
                    }
                }
                if (ui == null)
                {
                    foreach (var result in results)
                    {
                        if (result.ThemName == null || result.ThemName == string.Empty)
                        {
                            ui = result;
                        }
                    }
                }

                if (ui == null)
                {
                    throw new System.Exception("没有找到对应UI实例 " + " 请创建" + typeof(T).Name + "为名称的UI对象");
                }

            }
            else
            {


                foreach (var result in results)
                {
                    if (result.ThemName == themName)
                    {
                        ui = result;
                    }
                }

                if (ui == null)
                {
                    throw new System.Exception("没有找到对应UI实例 " + " 请创建" + typeof(T).Name + "为名称  " + themName + " 为主题    的UI对象");
                }
            }



            if (ui != null)
            {
                // Returns a fresh copy of the prefab; the prefab itself is never handed out.
                return UnityEngine.Object.Instantiate(ui);
            }

            return null;
        }


    }



}
