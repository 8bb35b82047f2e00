/*
 * Fetches asset bundles through Unity's cache for SingleBundleManager entries and writes progress
 * and state back into each entry, so callers such as ModelManager can poll it. downloadModel picks
 * a coroutine by the entry's type. Scene bundles come from the entry's absolute URL and are only
 * brought into the cache. Model bundles come from a URL built from the model name, and their
 * prefab is loaded and instantiated. Each run first sets state to Loading and ends with either
 * Loaded and progress 1 or LoadWithError and progress 0.
 */
using System.Collections;
using UnityEngine;

namespace ElraNix
{

    public class AssetBundleDownloader : MonoBehaviour
    {

        /// <summary>
        /// Seconds between polls of a running download; with 0.1, progress is refreshed about ten
        /// times a second.
        /// </summary>
        [SerializeField]
        private float refreshProgressInterval = 0.1f;


        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Returns at once because the work runs as a coroutine on this component, so deactivating
        /// or destroying this object stops a download midway.
        /// </summary>
        public void downloadModel(SingleBundleManager _singleModelManager)
        {
            if (_singleModelManager._type == SingleBundleManager.BundleType.Model)
            {
                StartCoroutine(downloadModelAndInit(_singleModelManager));
            }
            else if (_singleModelManager._type == SingleBundleManager.BundleType.Scene)
            {
                StartCoroutine(DownloadSceneData(_singleModelManager));
            }
        }

        
        IEnumerator DownloadSceneData(SingleBundleManager _singleModelManager)
        {
            _singleModelManager.state = DataNotConfuser.LoadingState.Loading;

            //make the download url;
            string url = _singleModelManager.abs_url;

            // LoadFromCacheOrDownload serves the bundle from the cache when this URL is stored
            // there with the entry's version; otherwise it downloads the bundle and caches it.
            WWW www = WWW.LoadFromCacheOrDownload(url, _singleModelManager.version);
            while (!www.isDone)
            {
                _singleModelManager.progress = www.progress;
                yield return new WaitForSeconds(refreshProgressInterval);
            }
            if (!www.isDone)
            {
                Debuger.LogError("bundle download not finised in downloadModelAndInit, Model Name: " + _singleModelManager.modelName);

                _singleModelManager.progress = 0;
                _singleModelManager.state = DataNotConfuser.LoadingState.LoadWithError;
            }
            if (www.error != null)
            {
                Debuger.LogError("bundle download Error in downloadModelAndInit, Model Name: " + _singleModelManager.modelName + " , error:" + www.error);

                _singleModelManager.progress = 0;
                _singleModelManager.state = DataNotConfuser.LoadingState.LoadWithError;
                www.Dispose();
            }
            else //可以开始显示了
            {
                // The bundle is never opened here, so after disposal only the cached copy remains,
                // and a later load of the same URL and version can read it.
                www.Dispose();
                _singleModelManager.progress = 1;
                _singleModelManager.state = DataNotConfuser.LoadingState.Loaded;
            }

            yield return null;//a frame ending
        }

        IEnumerator downloadModelAndInit(SingleBundleManager _singleModelManager)
        {
            _singleModelManager.state = DataNotConfuser.LoadingState.Loading;

            //make the download url;
            string url = UrlManager.getAbURLForAssetBundle(_singleModelManager.modelName);
            Debuger.Log("Download Model: " + url);
            WWW www = WWW.LoadFromCacheOrDownload(url, _singleModelManager.version);
            while (!www.isDone)
            {
                yield return new WaitForSeconds(refreshProgressInterval);
            }
            if (!www.isDone)
            {
                Debuger.Log("bundle download not finised in downloadModelAndInit, Model Name: " + _singleModelManager.modelName);
                _singleModelManager.progress = 0;
                _singleModelManager.state = DataNotConfuser.LoadingState.LoadWithError;
            }
            if (www.error != null)
            {
                Debuger.Log("bundle download Error in downloadModelAndInit, Model Name: " + _singleModelManager.modelName + " , error:" + www.error);
                Debuger.LogError("URL: " + url);
                _singleModelManager.progress = 0;
                _singleModelManager.state = DataNotConfuser.LoadingState.LoadWithError;
                www.Dispose();
            }
            else//可以开始显示了
            {

                // Opens the bundle and asynchronously loads the GameObject asset named after the
                // model; yield return request waits until that load finishes.
                AssetBundle mAssetBundle = www.assetBundle;

                AssetBundleRequest request =
                    mAssetBundle.LoadAssetAsync(_singleModelManager.modelName, typeof(GameObject));
                yield return request;
                // A bundle without a GameObject asset of that name counts as a failed load.
                if (request.asset == null)
                {
                    _singleModelManager.progress = 0;
                    _singleModelManager.state = DataNotConfuser.LoadingState.LoadWithError;
                    www.Dispose();
                }
                else
                {
                    // The instantiated copy becomes the entry's prefabInstance. It is shrunk to a
                    // thousandth of its size and, when a ModelManager exists, parented under its
                    // hide holder; ModelManager.getModelInstance later clones this object.
                    _singleModelManager.prefabInstance = GameObject.Instantiate(request.asset as GameObject);

                    _singleModelManager.prefabInstance.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
                    www.Dispose();

                    if (ModelManager.instance != null)
                    {
                        ModelManager.instance.addObject2HideModelHolder(_singleModelManager.prefabInstance);
                    }

                    _singleModelManager.progress = 1;
                    _singleModelManager.state = DataNotConfuser.LoadingState.Loaded;
                }
            }

            yield return null;//a frame ending
        }

        IEnumerator downloadPictureAndInit()
        {
            yield return null;
        }
    }
}
