/*
 * Keeps a name-keyed cache of UI prefabs and modules loaded through Resources, plus a texture
 * cache, all behind one manager that is created on first access. The load methods share one
 * pattern: they purge entries whose objects Unity has destroyed, instantiate only when the name is
 * missing, then activate and return the cached object, so each name has at most one cached object.
 * The canvas objects must be assigned through their properties before any load that parents under
 * them. The AR scene loader is a coroutine that a MonoBehaviour must start. It downloads a scene
 * bundle and holds back activation until a counter reaches 100.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using System;

namespace PelteVio
{

    public class GalbevelUIManager
    {
        /// <summary>
        /// Texture cache keyed by the name passed to LoadTexture and emptied by RemoveAllTexture.
        /// </summary>
        private Dictionary<string, Texture2D> iconList;

        /// <summary>
        /// Maps a load name to its instance. An entry can outlive its object until CheckNullUI
        /// removes it, and every lookup method calls CheckNullUI first.
        /// </summary>
        private Dictionary<string, GameObject> uiDict;  //存放特定层级UI
        //全局对像

        private GameObject dataObj;    //ar节点
        private GameObject camera2D;   //2Dui
        private GameObject arCamera;   //ar camera
        private GameObject tipsUICanvas;
        private GameObject normalUICanvas;
        private Hashtable memoryHash;
        /// <summary>
        /// Holds the scene load most recently started by LoadArScene.
        /// </summary>
        private AsyncOperation async;
        private static GalbevelUIManager instance;
        private string lastSceneName;

        /// <summary>
        /// The constructor is private, so Instance is the only way in. The manager is a plain
        /// class, so it and its caches persist across scene loads, but objects in uiDict can be
        /// destroyed by a load and are then purged by CheckNullUI.
        /// </summary>
        private GalbevelUIManager()
        {
            memoryHash = new Hashtable();
            uiDict = new Dictionary<string, GameObject>();
            iconList = new Dictionary<string, Texture2D>();
        }

        public static GalbevelUIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GalbevelUIManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// On the first read, or once the object has been destroyed (Unity's null check), this
        /// loads the "AR" prefab unparented through LoadUI, so it is also cached in uiDict under
        /// that name.
        /// </summary>
        public GameObject DataObj
        {
            get
            {
                if (dataObj == null)
                {
                    dataObj = LoadUI(PathConst.arCamera, CanvasType.none);
                }
                return dataObj;
            }
            set
            {
                dataObj = value;
            }
        }
        public GameObject ArCameraObj
        {
            get
            {
                return arCamera;
            }
            set
            {
                arCamera = value;
            }
        }
        /// <summary>
        /// LoadUI with CanvasType.normalUICanvas, the default, reads this transform, so it must be
        /// set first; the same holds for TipsUICanvas and CanvasType.tipsUICanvas.
        /// </summary>
        public GameObject NormalUICanvas
        {
            get
            {
                return normalUICanvas;
            }
            set
            {
                normalUICanvas = value;
            }
        }

        public GameObject TipsUICanvas
        {
            get
            {
                return tipsUICanvas;
            }
            set
            {
                tipsUICanvas = value;
            }
        }

        public string LastSceneName
        {
            get
            {
                return lastSceneName;
            }

            set
            {
                lastSceneName = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made through it skip the checks in
        /// the load methods.
        /// </summary>
        public Dictionary<string, GameObject> UIDict
        {
            get
            {
                return uiDict;
            }
        }


        #region UI管理
        //隐藏UI
        public void HideUI(string uiName)
        {
            // Hiding also destroys the object. Its key stays in uiDict until CheckNullUI drops it
            // after Unity has destroyed the object, and the next LoadUI then builds a new
            // instance. An entry whose object is already gone is dropped first.
            CheckNullUI(uiName);
            // Only an existing key is deactivated; an unknown name leaves everything untouched.
            if (uiDict.Count > 0 && uiDict.ContainsKey(uiName))
            {
                uiDict[uiName].SetActive(false);
            }
            //强行限制uiName只摧毁一个
            if (uiDict.Count > 0)
            {
                List<string> uiKey = new List<string>(uiDict.Keys);
                foreach (var key in uiKey)
                {
                    GameObject obj = uiDict[key];
                    if (obj != null)
                    {
                        // Dictionary keys are unique, so at most one entry matches and at most one
                        // object is destroyed.
                        if (key.Equals(uiName))
                        {
                            DestoryUI(obj, 0);
                        }
                    }

                }
            }

        }

        //摧毁UI
        public void DestoryUI(string uiName, float _time = 0)
        {
            // Removing the key before destroying lets the next LoadUI build a new instance at
            // once. With _time of 2, the old object stays in the scene for 2 seconds beside any
            // new one. An unknown name is ignored.
            if (uiDict.Count > 0 && uiDict.ContainsKey(uiName))
            {
                GameObject objTemp = uiDict[uiName];
                uiDict.Remove(uiName);
                DestoryUI(objTemp, _time);
            }
        }

        /// <summary>
        /// Destroys the object without touching uiDict, so an entry pointing at obj stays until
        /// Unity has destroyed it and CheckNullUI removes it.
        /// </summary>
        public void DestoryUI(GameObject obj, float time = 0)
        {
            GameObject.Destroy(obj, time);
        }

        /// <summary>
        /// Returns the cached instance for uiName, building it from Resources at Prefabs/uiName on
        /// a miss; for example PathConst.AboutUsUI loads Prefabs/AboutUI under the normal canvas.
        /// CanvasType.none, and any value not listed below, leaves the object at the scene root.
        /// </summary>
        public GameObject LoadUI(string uiName, CanvasType canvasType = CanvasType.normalUICanvas)
        {
            CheckNullUI(uiName);
            if (!uiDict.ContainsKey(uiName))
            {
                string uiPath = PathConst.Path_Prefabs + uiName;
                Transform parentNode;
                if (canvasType == CanvasType.none)
                {
                    parentNode = null;
                }
                else if (canvasType == CanvasType.normalUICanvas)
                {
                    parentNode = NormalUICanvas.transform;
                }
                else if (canvasType == CanvasType.tipsUICanvas)
                {
                    parentNode = TipsUICanvas.transform;
                }
                else
                {
                    parentNode = null;
                }
                GameObject uiObj;
                if (parentNode == null)
                {
                    uiObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject);
                }
                else
                {
                    // worldPositionStays false keeps the prefab's local position, rotation and
                    // scale relative to the parent rather than its world placement.
                    uiObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject, parentNode, false);
                }
                uiObj.name = uiName;
                uiDict.Add(uiName, uiObj);
            }
            GameObject obj = uiDict[uiName];
            // The name is set again on cache hits too, so a renamed object gets its key back as
            // its name.
            obj.name = uiName;
            obj.SetActive(true);
            // This runs on every call, hit or miss, letting Unity free assets that are no longer
            // referenced.
            Resources.UnloadUnusedAssets();
            return obj;
        }

        /// <summary>
        /// Follows the same flow as LoadUI, but moduleName is the full Resources path with no
        /// Prefabs/ prefix; PathConst.MiniMapModule loads GalbevelMiniMap2DModule from the
        /// Resources root. It shares uiDict with the UI loaders, so a module and a UI with the same
        /// name resolve to one object.
        /// </summary>
        public GameObject LoadModule(string moduleName, Transform parentTransform = null)
        {
            CheckNullUI(moduleName);
            if (!uiDict.ContainsKey(moduleName))
            {
                string uiPath = moduleName;
                GameObject moduleObj;
                if (parentTransform == null)
                {
                    moduleObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject);
                }
                else
                {
                    Debuger.Log("parentTransform is not null!");
                    moduleObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject, parentTransform, false);
                }
                moduleObj.name = moduleName;
                uiDict.Add(moduleName, moduleObj);
            }
            GameObject retValue = uiDict[moduleName];
            retValue.name = moduleName;
            retValue.SetActive(true);
            Resources.UnloadUnusedAssets();
            return retValue;
        }

        /// <summary>
        /// Passing a null parent selects this overload, because null does not convert to
        /// CanvasType; the object is then instantiated at the scene root.
        /// </summary>
        public GameObject LoadUI(string uiName, Transform parentTransform)
        {
            CheckNullUI(uiName);
            if (!uiDict.ContainsKey(uiName))
            {
                string uiPath = PathConst.Path_Prefabs + uiName;
                GameObject uiObj;
                if (parentTransform == null)
                {
                    uiObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject);
                }
                else
                {
                    Debuger.Log("parentTransform is not null!");
                    uiObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject, parentTransform, false);
                }
                uiObj.name = uiName;
                uiDict.Add(uiName, uiObj);
            }
            GameObject retValue = uiDict[uiName];
            retValue.name = uiName;
            retValue.SetActive(true);
            Resources.UnloadUnusedAssets();
            return retValue;
        }

        /// <summary>
        /// On a miss the new object keeps the prefab's own active state and UnloadUnusedAssets
        /// runs; on a hit the object is activated and no unload runs. Both paths return
        /// GetComponent&lt;T&gt;, which is null when the object lacks that component.
        /// </summary>
        public T LoadClassInstance<T>(string uiName, Transform parentTransform = null)
        {
            CheckNullUI(uiName);
            if (!uiDict.ContainsKey(uiName))
            {
                string uiPath = PathConst.Path_Prefabs + uiName;
                GameObject uiObj;
                if (parentTransform == null)
                {
                    uiObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject);
                }
                else
                {
                    Debuger.Log("parentTransform is not null!");
                    uiObj = GameObject.Instantiate(Resources.Load(uiPath) as GameObject, parentTransform, false);
                }
                uiObj.name = uiName;
                uiDict.Add(uiName, uiObj);
                Resources.UnloadUnusedAssets();
                return uiObj.GetComponent<T>();
            }

            GameObject retValue = uiDict[uiName];
            retValue.name = uiName;
            retValue.SetActive(true);
            return retValue.GetComponent<T>();
        }

        /// <summary>
        /// Returns null for an unknown name, and also, after the purge, for a name whose object was
        /// destroyed.
        /// </summary>
        public GameObject GetGameObjectByName(string uiName)
        {
            CheckNullUI(uiName);
            if (uiDict.ContainsKey(uiName))
            {
                return uiDict[uiName];
            }
            return null;
        }

        /// <summary>
        /// Registers an object created elsewhere. If the name is already taken, nothing happens:
        /// _obj is neither renamed nor stored.
        /// </summary>
        public void AddUI(string _uiName, GameObject _obj)
        {
            CheckNullUI(_uiName);
            if (!uiDict.ContainsKey(_uiName))
            {
                _obj.name = _uiName;
                uiDict.Add(_uiName, _obj);
            }
        }

        /// <summary>
        /// Ignores uiName and purges every entry whose object Unity reports as destroyed. The keys
        /// are copied first because removing from a Dictionary while enumerating it throws.
        /// </summary>
        void CheckNullUI(string uiName)
        {
            if (uiDict.Count > 0)
            {
                List<string> uiKey = new List<string>(uiDict.Keys);
                foreach (var key in uiKey)
                {
                    GameObject obj = uiDict[key];
                    if (obj == null)
                    {
                        uiDict.Remove(key);
                    }
                }
            }
        }


        #endregion
        #region UI管理
        /**释放资源**/
        public void RemoveAllUI()
        {
            // Destroys every live cached object and removes every key, leaving uiDict empty. Once
            // Unity has destroyed the old AR object, DataObj rebuilds it on its next read.
            if (uiDict.Count > 0)
            {
                List<string> uiKey = new List<string>(uiDict.Keys);
                foreach (var key in uiKey)
                {
                    GameObject obj = uiDict[key];
                    if (obj != null)
                    {
                        DestoryUI(obj, 0);
                    }
                    uiDict.Remove(key);
                }
            }
        }

        /// <summary>
        /// Loads from Resources at texture/name on the first request only. A texture that is not
        /// found is cached as null, and later calls return that null without trying again.
        /// </summary>
        public Texture2D LoadTexture(string name)
        {
            if (!iconList.ContainsKey(name))
            {
                string uiPath = PathConst.Path_Texture + name;
                Texture2D texture = Resources.Load(uiPath) as Texture2D;
                iconList.Add(name, texture);
            }
            return iconList[name];
        }

        /// <summary>
        /// Unloads each cached texture asset and empties the cache, so the next LoadTexture reloads
        /// from Resources.
        /// </summary>
        public void RemoveAllTexture()
        {
            if (iconList.Count > 0)
            {
                List<string> uiKey = new List<string>(iconList.Keys);
                foreach (var key in uiKey)
                {
                    Texture2D obj = iconList[key];
                    if (obj != null)
                    {
                        Resources.UnloadAsset(obj);
                    }
                    iconList.Remove(key);
                }
            }
        }
        #endregion

        #region 加载ar场景

        /// <summary>
        /// The manager is not a MonoBehaviour, so a caller must pass this to StartCoroutine. With
        /// version 0, a bundle already cached for this path under version 0 is reused instead of
        /// being downloaded again.
        /// </summary>
        public IEnumerator LoadArScene(string path)
        {
            WWW www = WWW.LoadFromCacheOrDownload(path, 0);
            yield return www;
            if (www.error != null)
            {
                Debug.Log("导入场景错误www-> " + www.error);
                Debug.Log("导入场景错误www-> " + path);
            }
            else
            {
                AssetBundle sceneBundle = www.assetBundle;
                string[] t_paths = sceneBundle.GetAllScenePaths();
                // With more than one scene, the error is logged and loading goes on with the first
                // path.
                if (t_paths == null || t_paths.Length != 1)
                {
                    Debug.LogError("没有场景，或场景过多");
                    // A bundle with no scene is released and ends the load, as a download error does.
                    if (t_paths == null || t_paths.Length == 0)
                    {
                        sceneBundle.Unload(false);
                        www.Dispose();
                        yield break;
                    }
                }
                // The scene is loaded by its file name without extension, so
                // Assets/Scenes/Room.unity is loaded as Room.
                async = SceneManager.LoadSceneAsync(Path.GetFileNameWithoutExtension(t_paths[0]));

                int displayProgress = 0;
                int toProgress = 0;
                // While activation is held back, Unity stops progress at 0.9, which is what the
                // first loop waits for.
                async.allowSceneActivation = false;
                while (async.progress < 0.9f)
                {
                    toProgress = (int)(async.progress * 100);
                    yield return new WaitForEndOfFrame();
                }
                // toProgress becomes 100 whatever the first loop recorded, so the second loop
                // always runs 100 steps, one per frame end, and allows activation on step 100.
                toProgress = 100;
                while (displayProgress < toProgress)
                {
                    ++displayProgress;
                    if (displayProgress == 100)
                    {
                        async.allowSceneActivation = true;
                        yield return null;
                    }
                    yield return new WaitForEndOfFrame();
                }
                // Once the scene is in, the bundle is released so that it can be loaded again.
                yield return async;
                sceneBundle.Unload(false);
            }
            // Reached on both the error path and the success path.
            www.Dispose();
        }
        #endregion
    }
}

//此类为存放目录UI静态类
namespace PelteVio
{
    /// <summary>
    /// Path_Prefabs and Path_Texture are the Resources prefixes that LoadUI and LoadTexture put
    /// before a name, and the view names serve as keys in uiDict.
    /// </summary>
    public class PathConst
    {
        /// <summary>
        /// This is static readonly rather than const because Application.dataPath is only known at
        /// run time.
        /// </summary>
        public static readonly string ScenePathURL = "file://" + Application.dataPath + "/StreamingAssets/";
        public const string Path_Texture = "texture/";
        public const string Path_Prefabs = "Prefabs/";
        public const string normalUICanvas = "normalUICanvas";
        public const string tipsUICanvas = "tipsUICanvas";


        public const string TitleUIView = "TitleUIView";
        public const string UpdateUI = "UpdateBG";
        public const string BigHouseInfoView = "BigHouseInfoView";
        public const string UnreadMsgNumber = "UnreadMsgNumber";
        public const string AboutUsUI = "AboutUI";
        public const string MyInfoUI = "MyInfoUI";

        /// <summary>
        /// Load name that DataObj uses for the AR root prefab.
        /// </summary>
        public const string arCamera = "AR";
        public const string backImage = "backImage";
        public const string loadUI = "loadUI";
        public const string loadSlider = "LoadSlider";

        public const string MiniMapModule = "GalbevelMiniMap2DModule";
        public const string MiniMapUI = "MiniMapUI";

        // Color
        public const string COLOR_RED = "<color=#ff0000>";
        /// <summary>
        /// Closes any of the color tags here in Unity rich text.
        /// </summary>
        public const string COLOR_END = "</color>";
        public const string COLOR_GRAY = "<color=#999999FF>";
        public const string COLOR_BLACK = "<color=#333333FF>";
        public const string Gray = "#D8D8D8";
        //通用提示信息对话框
        public const string TwoCallBacksDialog = "TwoCallBackDialog";

        //通知弹窗
        public const string NoticePrefab = "NoticePrefab";
        //道具界面上加载
        public const string loadend = "loadend";
    }
}

namespace Galbevel.Data
{
    public class PrefsConfig
    {
        public const string CurrentNoticeVersion = "CurrentNoticeVersion";//通知界面的版本记录
        public const string ShowWelcomeUIVersion = "ShowWelcomeUIVersion";//欢迎界面登录的版本记录
    }
}
