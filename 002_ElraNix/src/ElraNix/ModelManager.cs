/*
 * Tracks one SingleBundleManager per bundle key and hands download work to the
 * AssetBundleDownloader on the same object, which RequireComponent guarantees. Scene bundles are
 * keyed by absolute URL and product models by model name. The add methods create an entry and
 * start its download, or restart one that never started or failed. Other code polls
 * getDownloadProgress and getDownloadState, then takes the result from getModelInstance, which
 * clones the loaded prefab, or from getHouseInstance, which returns the stored object itself.
 * Awake sets instance before Start creates the dictionary, so add calls made before Start create
 * the dictionary themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElraNix
{
    [RequireComponent(typeof(AssetBundleDownloader))]
    public class ModelManager : MonoBehaviour
    {

        public static ModelManager instance = null;

        /// <summary>
        /// Parent for freshly loaded model copies; when unset, they stay at the scene root.
        /// </summary>
        public GameObject hideModelHolder;

        public Dictionary<string, SingleBundleManager> modelManagerDict;

        public AssetBundleDownloader downloader = null;

        // Use this for initialization
        public void Start()
        {
            modelManagerDict = new Dictionary<string, SingleBundleManager>();
            if (downloader == null)
            {
                downloader = GetComponent<AssetBundleDownloader>();
            }
        }

        public void Awake()
        {
            instance = this;
        }

        public void addObject2HideModelHolder(GameObject _obj)
        {
            if (hideModelHolder != null)
            {
                _obj.transform.SetParent(hideModelHolder.transform);
            }
        }

        public void AddSceneModel(string _abs_url)
        {
            Debuger.Log("Run in ModelManager . AddSceneModel!");

            // A null dictionary is created, and the call falls straight through to a new entry,
            // skipping the existing-key checks.
            if (modelManagerDict == null)
            {
                Debuger.Log("modelManagerDict is null!");
                modelManagerDict = new Dictionary<string, SingleBundleManager>();
            }
            else
            {
                if (modelManagerDict.ContainsKey(_abs_url))
                {
                    SingleBundleManager manager = modelManagerDict[_abs_url];
                    // A known URL is fetched again when it never started or failed. Otherwise it
                    // is fetched again only when Unity's cache no longer holds it at version 0,
                    // and this also applies while a download is still running.
                    if (manager.state == DataNotConfuser.LoadingState.NotStart
                        || manager.state == DataNotConfuser.LoadingState.LoadWithError)
                    {
                        //把状态重置
                        downloader.downloadModel(manager);
                    }
                    else
                    {
                        if (!Caching.IsVersionCached(_abs_url, 0))
                        {
                            downloader.downloadModel(manager);
                        }
                    }

                    return;
                }
            }
            Debuger.Log("Download AddSceneModel !!!!" + _abs_url);

            // The URL serves as both model name and address; the entry's version stays at its
            // default of 0, matching the version the cache checks use.
            SingleBundleManager _newManager = new SingleBundleManager(_abs_url, _abs_url, SingleBundleManager.BundleType.Scene);
            modelManagerDict.Add(_abs_url, _newManager);

            downloader.downloadModel(_newManager);
        }

        public void addSingleProductModel(string _model_name)
        {
            Debuger.Log("Run in ModelManager . addSingleModel!");

            if (modelManagerDict == null)
            {
                modelManagerDict = new Dictionary<string, SingleBundleManager>();
            }
            else
            {
                if (modelManagerDict.ContainsKey(_model_name))
                {
                    SingleBundleManager manager = modelManagerDict[_model_name];
                    // Unlike scene bundles, a known model that is loading or loaded is not checked
                    // against the cache and is not fetched again by this method.
                    if (manager.state == DataNotConfuser.LoadingState.NotStart
                        || manager.state == DataNotConfuser.LoadingState.LoadWithError)
                    {
                        //把状态重置
                        downloader.downloadModel(manager);
                    }
                    return;
                }
            }

            SingleBundleManager _newManager = new SingleBundleManager(_model_name, SingleBundleManager.BundleType.Model);
            modelManagerDict.Add(_model_name, _newManager);

            downloader.downloadModel(_newManager);
        }

        /// <summary>
        /// Returns 0 for a missing dictionary or an unknown name, otherwise the entry's progress
        /// between 0 and 1.
        /// </summary>
        public float getDownloadProgress(string _model_name)
        {
            if (modelManagerDict == null)
            {
                return 0;
            }
            SingleBundleManager bundle;
            modelManagerDict.TryGetValue(_model_name, out bundle);
            if (bundle == null)
            {
                Debuger.LogError("singleModelManager is null _model_name = " + _model_name);
                return 0;
            }
            return bundle.progress;
        }

        /// <summary>
        /// 两个缓存计时规则不一样！根据模型因为读取是根据_model_name读取的。所以他的
        /// 本地缓存是不会更新的。暂时不知道为什么。
        /// 根据URL形式的的读取会自动更新，但是生命研讨的版本更老，因为这个地图是上一级别就
        /// 已经加载了的，没有重新构造URL。包括PlanDescriptor等
        /// OK!如果不加载地图，但是加载模型和物品都是用模型名下载，不会出现缓存没有更新的
        /// 地图是会出现。
        /// </summary>
        /// <param name="_code"> 模型名或者地图数据名 </param>
        /// <param name="_url"> 地图的URL </param>
        /// <returns></returns>
        public DataNotConfuser.LoadingState getDownloadState(string _code, string _url)
        {
            // Without a ready cache nothing can be checked, so NotStart is reported.
            if (!Caching.ready)
            {
                Debuger.LogError("not enable caching function!!!");
                return DataNotConfuser.LoadingState.NotStart;
            }

            // When nothing is tracked yet, the answer comes from the cache alone: NotLoadButCached
            // when _url is cached at version 0, otherwise NotStart.
            if (modelManagerDict == null)
            {
                if (Caching.IsVersionCached(_url, 0))
                {
                    return DataNotConfuser.LoadingState.NotLoadButCached;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }

            if (modelManagerDict.ContainsKey(_code))
            {
                // A tracked entry reports its own state, except that a Loaded entry whose URL is
                // no longer cached at version 0 reports NotStart, so callers treat it as needing a
                // new download.
                if (modelManagerDict[_code].state != DataNotConfuser.LoadingState.Loaded)
                {
                    return modelManagerDict[_code].state;
                }
                else
                {
                    //检查是否更新了，如果更新了，需要重新下载
                    if (Caching.IsVersionCached(_url, 0))
                    {
                        return DataNotConfuser.LoadingState.Loaded;
                    }
                    else
                    {
                        return DataNotConfuser.LoadingState.NotStart;
                    }
                }
            }
            else
            {
                if (Caching.IsVersionCached(_url, 0))
                {
                    return DataNotConfuser.LoadingState.NotLoadButCached;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }
        }

        /// <summary>
        /// Works like the two-argument form with the URL built from the model name, except that a
        /// tracked entry's state is returned without any cache check.
        /// </summary>
        public DataNotConfuser.LoadingState getDownloadState(string _model_name)
        {
            if (!Caching.ready)
            {
                Debuger.LogError("not enable caching function!!!");
                return DataNotConfuser.LoadingState.NotStart;
            }

            string _url = UrlManager.getAbURLForAssetBundle(_model_name);
            if (modelManagerDict == null)
            {
                if (Caching.IsVersionCached(_url, 0))
                {
                    return DataNotConfuser.LoadingState.NotLoadButCached;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }

            if (modelManagerDict.ContainsKey(_model_name))
            {
                return modelManagerDict[_model_name].state;
            }
            else
            {
                if (Caching.IsVersionCached(_url, 0))
                {
                    return DataNotConfuser.LoadingState.NotLoadButCached;
                }
                else
                {
                    return DataNotConfuser.LoadingState.NotStart;
                }
            }
        }

        public GameObject getModelInstance(string _model_name)
        {
            if (modelManagerDict == null)
            {
                return null;
            }
            SingleBundleManager bundle;
            modelManagerDict.TryGetValue(_model_name, out bundle);
            if (bundle == null)
            {
                return null;
            }
            // Entries that are still loading or that failed give null, as do unknown names.
            if (bundle.state != DataNotConfuser.LoadingState.Loaded)
            {
                return null;
            }
            // Each call returns a new clone of the stored prefab instance, and the caller owns
            // that clone.
            GameObject obj = GameObject.Instantiate(bundle.prefabInstance);
            Debuger.Log("getModelInstance and return obj: " + _model_name);
            return obj;
        }

        /// <summary>
        /// 读取整个房源模型
        /// </summary>
        /// <param name="_model_name"></param>
        /// <returns></returns>
        public GameObject getHouseInstance(string _model_name)
        {
            if (modelManagerDict == null)
            {
                return null;
            }
            SingleBundleManager bundle;
            modelManagerDict.TryGetValue(_model_name, out bundle);
            if (bundle == null)
            {
                return null;
            }
            if (bundle.state != DataNotConfuser.LoadingState.Loaded)
            {
                return null;
            }
            // No copy is made: every caller gets the same object, so changes to it show for all
            // callers and carry into clones made later by getModelInstance.
            return bundle.prefabInstance;
        }
    }

    /// <summary>
    /// Per-bundle record written by AssetBundleDownloader and read by ModelManager; progress runs
    /// from 0 to 1, and state follows the download from Loading to Loaded or LoadWithError.
    /// </summary>
    public class SingleBundleManager
    {
        public string modelName;

        public string abs_url;

        public BundleType _type;

        public GameObject prefabInstance;

        public float progress;

        public DataNotConfuser.LoadingState state;

        /// <summary>
        /// Version passed to LoadFromCacheOrDownload; neither constructor sets it, so it starts at
        /// 0.
        /// </summary>
        public int version;

        /// <summary>
        /// Model entries need only a name; abs_url stays null because the model download builds its
        /// URL from the name.
        /// </summary>
        public SingleBundleManager(string _model_name, BundleType type = BundleType.Model)
        {
            modelName = _model_name;
            _type = type;
        }

        public SingleBundleManager(string _model_name, string _abs_url, BundleType type)
        {
            modelName = _model_name;
            abs_url = _abs_url;

            _type = type;
        }

        public enum BundleType
        {
            Model,
            Scene
        }
    }
}
