/*
 * Downloads asset bundles and pulls one object out of each. An AssetLoad holds a url, version,
 * asset name and path; InitLoad starts its LoadBundle coroutine on the loader singleton. That
 * coroutine fetches the bundle through Unity's cache when caching is on, keeps the named asset (or
 * else the main asset) in obj, then unloads the bundle. The loader also keeps a name-keyed table
 * of WWW downloads, which CheckAsset clears one entry at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoader : SingletonBehaviour<AssetBundleLoader> {

    private AsyncOperation async;
    private GameObject assetObj;
    private GameObject slider;
    private AsyncOperation aop;

    public class AssetLoad : SingletonBehaviour<AssetLoad>
    {
        private Object obj;

        private string url;
        private int version;
        private string assetName;
        private string path;

        public AssetLoad(string url, int version, string assetName, string path)
        {
            this.url = url;
            this.version = version;
            this.assetName = assetName;
            this.path = path;
        }

        public void InitLoad()
        {
            // Made with new, this behaviour has no game object, so the scene's loader runs the load.
            AssetBundleLoader.Instance.StartCoroutine(LoadBundle());
        }

        private IEnumerator LoadBundle()
        {            
            obj = null;
            WWW downLoad;
            // With caching on, the coroutine first waits until the cache is ready;
            // LoadFromCacheOrDownload then reuses a copy cached under the same version number and
            // downloads again for a different one.
            if (Caching.enabled)
            {
                while (!Caching.ready)
                    yield return null;
                downLoad = WWW.LoadFromCacheOrDownload(url, version);
            }
            else
            {
                downLoad = new WWW(url);
            }

            yield return downLoad;
            // On failure obj stays null, as set at the start of the coroutine.
            if (downLoad.error != null)
            {
                Debug.LogError(downLoad.error);
                downLoad.Dispose();
                yield break;
            }

            var assetBundle = downLoad.assetBundle;
            downLoad.Dispose();
            downLoad = null;
            if (assetName == string.Empty || assetName == null)
            {
                obj = assetBundle.mainAsset;
            }
            else
            {
                
                obj = assetBundle.LoadAsset(assetName,typeof(Object));
            }
            
            
            // Unload(false) frees the bundle's data but keeps obj loaded.
            assetBundle.Unload(false);
        }
    }

    public GameObject AssetLoadObj
    {
        get
        {
            return assetObj;
        }

        set
        {
            assetObj = value;
        }
    }

    Dictionary<string, WWW> cache = new Dictionary<string, WWW>();
    void Awake()
    {
        
    }    

    void Start()
    {
    }

    private void CheckAsset(string assetName)
    {       
        WWW www;


        // The entry's bundle is unloaded the same way, keeping objects already loaded from it,
        // before the entry is dropped.
        if (cache.Count > 0 && cache.TryGetValue(assetName, out www))
        {
            if (www.assetBundle != null)
            {
                www.assetBundle.Unload(false);
            }
            cache.Remove(assetName);
        }
    }

}
