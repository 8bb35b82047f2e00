/*
 * On Awake, keeps the scene object named AR alive across scene loads and starts loading a scene
 * from the JXRD_D_p asset bundle in StreamingAssets. InitData downloads the bundle, loads its
 * single scene with activation held back, then activates the scene and releases the bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelteVio;
using UnityEngine.SceneManagement;
using System.IO;

public class RunScript : MonoBehaviour
{
    private GameObject objRoot;
    private List<GameObject> objList = new List<GameObject>();
    private AsyncOperation async;
    /// <summary>
    /// A file URL into the StreamingAssets folder, built at run time from Application.dataPath.
    /// </summary>
    public static readonly string PathURL = "file://" + Application.dataPath + "/StreamingAssets/";
    public void LoadAssetBundle()
    {
        string path = PathURL + "JXRD_D_p.assetBundle";
        StartCoroutine(InitData(path));
    }

    IEnumerator PrintTest(string text)
    {
        yield return new WaitForSeconds(0.9f);
        Debug.LogError("text" + text);
    }

    IEnumerator LoadMainGameObject(string path)
    {
        Debug.LogError("path=" + path);
        WWW bundle = WWW.LoadFromCacheOrDownload(path, 1);
        GameObject clone = bundle.assetBundle.LoadAsset(bundle.url, typeof(GameObject)) as GameObject;
        objList.Add(clone);
        for (int i = 0; i < objList.Count; i++)
        {
            Debug.LogError(objList[i].name + "===name");
        }
        yield return bundle;
        yield return objList;
        bundle.assetBundle.Unload(false);
    }

    IEnumerator LoadAllGameObject(string path)
    {

        // new WWW downloads without the version cache that LoadFromCacheOrDownload uses.
        WWW bundle = new WWW(path);
        yield return bundle;
        bundle.assetBundle.Unload(false);
    }

    void Awake()
    {
        objRoot = GameObject.Find("AR");
        // Keeps the AR root alive through the scene change that InitData starts.
        DontDestroyOnLoad(objRoot);
        LoadAssetBundle();

    }


    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Same sequence as GalbevelUIManager.LoadArScene; keep the two in step. The bundle must hold
    /// exactly one scene, which is loaded by its file name without extension.
    /// </summary>
    IEnumerator InitData(string sceneUrl)
    {
        WWW www = WWW.LoadFromCacheOrDownload(sceneUrl, 0);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("导入场景错误www-> " + www.error);
            Debug.Log("导入场景错误www-> " + sceneUrl);
        }
        else
        {
            AssetBundle sceneBundle = www.assetBundle;
            string[] t_paths = sceneBundle.GetAllScenePaths();
            // With more than one scene, the error is logged and the first path is still loaded.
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
            async = SceneManager.LoadSceneAsync(Path.GetFileNameWithoutExtension(t_paths[0]));

            int displayProgress = 0;
            int toProgress = 0;
            async.allowSceneActivation = false;
            // Unity holds progress at 0.9 while activation is off, so this loop waits until the
            // load is complete apart from activation.
            while (async.progress < 0.9f)
            {
                toProgress = (int)(async.progress * 100);
                yield return new WaitForEndOfFrame();
            }
            // The second loop then counts 100 frame ends before it allows activation.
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
        www.Dispose();
    }
}
