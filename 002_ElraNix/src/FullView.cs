using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BestHTTP;

/// <summary>
/// Singleton that puts a panorama texture on a renderer. The last FullView to run Awake becomes
/// FullView.instance.
/// </summary>
public class FullView : MonoBehaviour
{
    [SerializeField]
    private Camera m_pFullViewCamera;

    [SerializeField]
    private Renderer m_pRenderer;

    private RenderTexture m_pRenderTexture;

    private static FullView s_instance;
    public static FullView instance
    {
        get
        {
            return s_instance;
        }
    }
    void Awake()
    {
        s_instance = this;
    }

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Shows the texture at normal scale. It also sends the full-view camera into a new 1024x1024
    /// render texture with a 24-bit depth buffer, which the raw image then shows. Each call creates
    /// a new render texture.
    /// </summary>
    public void Init(RawImage rawimg,Texture tex)
    {
        m_pRenderer.material.mainTexture = tex;
        m_pRenderer.material.mainTextureScale = Vector2.one;

        m_pRenderTexture = new RenderTexture(1024,1024,24);
        m_pFullViewCamera.targetTexture = m_pRenderTexture;
        rawimg.texture = m_pRenderTexture;

    }

    public void Init(Texture tex)
    {
        m_pRenderer.material.mainTexture = tex;
        // A negative x scale mirrors the texture horizontally, which the RawImage overload does
        // not do.
        m_pRenderer.material.mainTextureScale = new Vector2(-1f, 1f);

    }
    
    public void Init(string _url)
    {
        Debuger.Log("Init _URL: " + _url);       
        // Stopping the running loads first means only the most recent URL can finish and set its
        // texture.
        StopAllCoroutines();
        StartCoroutine(loadImageThread(_url));
    }

    void OnDistory()
    {
        s_instance = null;
    }

    /// <summary>
    /// Failures are only logged and the renderer keeps its previous texture. A finished request
    /// without a success status also changes nothing.
    /// </summary>
    public virtual IEnumerator loadImageThread(string _url)
    {
        yield return null;

        HTTPRequest request = new HTTPRequest(new System.Uri(_url));
        // This leaves BestHTTP caching on, so showing the same URL again may be served locally.
        request.DisableCache = false;
        request.Send();
        yield return StartCoroutine(request);
        HTTPResponse response = request.Response;
        switch (request.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (response.IsSuccess)
                {
                    Texture2D tex = response.DataAsTexture2D;
                    this.Init(tex);
                }

                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                Debuger.LogError("Request Finished with Error! " +
                    (request.Exception != null ?request.Exception.Message + "\n" + (request.Exception).StackTrace : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debuger.LogWarning("Request Aborted!, Load: " + _url);
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debuger.LogError("Connection Timed Out!, Load: " + _url);
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debuger.LogError("Processing the request Timed Out!, Load: " + _url);
                break;
        }

        yield return null;
    }
}
