using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 图片加载器: loads a picture from an http:// or file:// address into the Image (as a sprite)
    /// or the RawImage (as a texture) on the same object, reporting progress through loadState.
    /// Asking again for the address that is loading, or loaded and still shown, does nothing;
    /// setting loadState to NotStart (or ResetToWhite) makes the next call fetch again.
    /// </summary>
    public class ImageLoader : MonoBehaviour
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private RawImage rawImage;

        public LoadingState loadState = LoadingState.None;

        //当前的图片地址
        private string m_Url;
        //本组件生成的贴图，换图时释放
        private Texture2D m_Texture;
        private Sprite m_Sprite;

        void Awake()
        {
            FindTarget();
        }

        private void FindTarget()
        {
            if (image == null && rawImage == null)
            {
                image = GetComponent<Image>();
                if (image == null)
                {
                    rawImage = GetComponent<RawImage>();
                }
            }
        }

        /// <summary>
        /// A null or empty address shows the "imageloaderror" sprite. On an inactive object
        /// nothing loads (a coroutine cannot start there) and loadState becomes NotStart until
        /// OnEnable loads the address.
        /// </summary>
        public virtual void loadImage(string _url)
        {
            FindTarget();
            if (string.IsNullOrEmpty(_url))
            {
                Debuger.Log("LoadImage is null!");
                StopAllCoroutines();
                m_Url = _url;
                ShowErrorImage();
                loadState = LoadingState.LoadWithError;
                return;
            }
            if (_url == m_Url && (loadState == LoadingState.Loading || (loadState == LoadingState.Loaded && (image == null || image.sprite != null))))
            {
                return;
            }
            StopAllCoroutines();
            m_Url = _url;
            if (!gameObject.activeInHierarchy)
            {
                Debuger.Log("ImageLoader is inactive, load later: " + _url);
                loadState = LoadingState.NotStart;
                return;
            }
            loadState = LoadingState.Loading;
            StartCoroutine(loadImageThread(_url));
        }

        IEnumerator loadImageThread(string _url)
        {
            WWW www = new WWW(_url);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debuger.LogError("Load Image Error, Url: " + _url + " " + www.error);
                ShowErrorImage();
                loadState = LoadingState.LoadWithError;
                www.Dispose();
                yield break;
            }
            Texture2D tex = new Texture2D(2, 2);
            if (!tex.LoadImage(www.bytes))
            {
                Debuger.LogError("Load Image Error, not an image, Url: " + _url);
                Destroy(tex);
                ShowErrorImage();
                loadState = LoadingState.LoadWithError;
                www.Dispose();
                yield break;
            }
            www.Dispose();
            tex.name = System.IO.Path.GetFileName(_url);
            SetTexture(tex);
            loadState = LoadingState.Loaded;
        }

        private void SetTexture(Texture2D _tex)
        {
            ReleaseTexture();
            m_Texture = _tex;
            if (image != null)
            {
                m_Sprite = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
                m_Sprite.name = _tex.name;
                image.type = Image.Type.Simple;
                image.sprite = m_Sprite;
            }
            if (rawImage != null)
            {
                rawImage.texture = _tex;
            }
        }

        private void ShowErrorImage()
        {
            ReleaseTexture();
            if (image != null)
            {
                image.sprite = Resources.Load<Sprite>("imageloaderror");
            }
            if (rawImage != null)
            {
                Sprite _error = Resources.Load<Sprite>("imageloaderror");
                rawImage.texture = _error != null ? _error.texture : null;
            }
        }

        /// <summary>
        /// 恢复为白色的空图: drops the picture, stops a running load and lets the next loadImage
        /// fetch again.
        /// </summary>
        public void ResetToWhite()
        {
            FindTarget();
            StopAllCoroutines();
            ReleaseTexture();
            if (image != null)
            {
                image.sprite = null;
                image.color = Color.white;
            }
            if (rawImage != null)
            {
                rawImage.texture = null;
                rawImage.color = Color.white;
            }
            m_Url = null;
            loadState = LoadingState.NotStart;
        }

        void OnEnable()
        {
            if (loadState == LoadingState.NotStart && !string.IsNullOrEmpty(m_Url))
            {
                loadImage(m_Url);
            }
        }

        /// <summary>
        /// Unity stops the coroutines of a disabled object, so a load cut off here is marked
        /// NotStart to be fetched again by OnEnable or the next loadImage.
        /// </summary>
        void OnDisable()
        {
            if (loadState == LoadingState.Loading)
            {
                loadState = LoadingState.NotStart;
            }
        }

        void OnDestroy()
        {
            ReleaseTexture();
        }

        private void ReleaseTexture()
        {
            if (m_Sprite != null)
            {
                if (image != null && image.sprite == m_Sprite)
                {
                    image.sprite = null;
                }
                Destroy(m_Sprite);
                m_Sprite = null;
            }
            if (m_Texture != null)
            {
                if (rawImage != null && rawImage.texture == m_Texture)
                {
                    rawImage.texture = null;
                }
                Destroy(m_Texture);
                m_Texture = null;
            }
        }
    }
}
