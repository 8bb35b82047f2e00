/*
 * Runs a save-image dialog that captures the scene either as a flat rendering or as a 360-degree
 * panorama, previews it and hands the result to APIConnection. EnableSaveImageUI opens it with a
 * preview-sized capture; the user switches type with two tab buttons, picks a size through
 * SelectedSaveImageType, then saves or cancels. Captures write files at Config paths and keep
 * textures and paths in fields that the save coroutines wait on, upload and clear. Button
 * listeners are removed while a capture runs and restored by StartListen, and disabling the panel
 * clears the captured state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using UiEffect;
using LSToolKit;
using MaterialUI;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class SaveImagePanelManager : UIInterface
    {
        [SerializeField]
        private Button m_SaveEffectImageButton;
        [SerializeField]
        private Text m_EffectText;
        [SerializeField]
        private Text m_VRImageText;
        [SerializeField]
        private Button m_SaveVRImageButton;
        [SerializeField]
        private Text m_TitleText;
        [SerializeField]
        private Button m_SaveButton;
        [SerializeField]
        private Button m_CancelButton;
        [SerializeField]
        private Image m_DisplayCaptureResult;

        [SerializeField]
        private Color m_NotSelectedTopColor;
        [SerializeField]
        private Color m_NotSelectedBottomColor;
        [SerializeField]
        private Color m_SelectedTopColor;
        [SerializeField]
        private Color m_SelectedBottomColor;

        [SerializeField]
        private Color m_SelectedTextColor;
        [SerializeField]
        private Color m_UnSelectedTextColor;

        [SerializeField]
        private GameObject m_EffectImageExternalObject;
        [SerializeField]
        private GameObject m_VRImageExternalObject;

        public ShareQRCodeUI m_ShareQRCodeUI;


        [SerializeField]
        private Vector2 m_PreviewSize;
        /// <summary>
        /// Chooses which coroutine OnClickSaveImage starts: true for the flat rendering, false for
        /// the panorama.
        /// </summary>
        private bool m_IsSaveEffectImage=true;

        private Texture2D m_EffectImageTexture;
        private Texture2D m_VRImageTexture;

        private string m_EffectImageUrl;
        private string m_VRImageUrl;

        /// <summary>
        /// Static handle to the last instance that ran Awake.
        /// </summary>
        public static SaveImagePanelManager instance;

        [SerializeField]
        private Camera mNormalViewCamera;
        [SerializeField]
        private Camera mBirdViewCamera;

        [SerializeField]
        private Button m_MaskImageButton;

        void Awake()
        {
            instance = this;
        }
        void Start()
        {

        }

        void OnEnable()
        {
            Debuger.Log("SaveImagePanelManager.OnEnable");
            // Paired with SetTransMoveState(true) in OnDisable, so the state is switched off
            // exactly while the panel is active.
            UIManager.SetTransMoveState(false);
            // The panorama tab is offered when there is no SViewManage or it is in D3 mode; in
            // other modes only the flat capture, taken by the bird-view camera, is offered.
            if (!SViewManage.instance)
            {
                m_SaveVRImageButton.gameObject.SetActive(true);
            }
            else
            {
                if (SViewManage.instance.GetViewMode() == SViewManage.view.D3)
                {
                    m_SaveVRImageButton.gameObject.SetActive(true);
                }
                else
                {
                    m_SaveVRImageButton.gameObject.SetActive(false);
                }
            }
            StartListen();
        }
        void OnDisable()
        {
            UIManager.SetTransMoveState(true);
            Debuger.LogError("Disable!");
            // Disabling drops the textures, preview and paths but leaves the files on disk; only
            // OnClickCancelSave deletes them.
            m_EffectImageTexture = null;
            m_VRImageTexture = null;
            m_DisplayCaptureResult.sprite = null;
            m_VRImageUrl = null;
            m_EffectImageUrl = null;
        }

        private void StartListen()
        {
            Debuger.Log("SaveImagePanelManager.StartListen!");
            // Clearing first keeps listeners from stacking, since opening through
            // EnableSaveImageUI runs OnEnable and this method more than once.
            RemoveAllListener();
            m_CancelButton.onClick.AddListener(OnClickCancelSave);
            m_MaskImageButton.onClick.AddListener(OnClickCancelSave);
            m_SaveButton.onClick.AddListener(OnClickSaveImage);
            m_SaveEffectImageButton.onClick.AddListener(OnClickChangeToEffectImage);
            m_SaveVRImageButton.onClick.AddListener(OnClickChangeToVRImage);
        }

        private void RemoveAllListener()
        {
            m_CancelButton.onClick.RemoveAllListeners();
            m_MaskImageButton.onClick.RemoveAllListeners();
            m_SaveButton.onClick.RemoveAllListeners();
            m_SaveVRImageButton.onClick.RemoveAllListeners();
            m_SaveEffectImageButton.onClick.RemoveAllListeners();
        }

        //=======================================================================
        //
        // Public
        //
        //=======================================================================
        public void EnableSaveImageUI()
        {
            // Activating the object runs OnEnable before the capture below.
            gameObject.SetActive(true);
            SetSelectEffectImage();
            // Preview capture at m_PreviewSize; it strips all listeners, so StartListen has to
            // follow it.
            CaptureEffectImage(new Rect(0, 0, m_PreviewSize.x, m_PreviewSize.y));
            StartListen();
        }

        public void SetSelectEffectImage()
        {
            var selectedGrad = m_SaveEffectImageButton.GetComponent<GradientColor>();
            // Colours are set before the off-on toggle so GradientColor redraws with them; there
            // is no null check, so both tab buttons need a GradientColor.
            selectedGrad.colorTop = m_SelectedTopColor;
            selectedGrad.colorBottom = m_SelectedBottomColor;
            selectedGrad.enabled = false;
            selectedGrad.enabled = true;


            var unselectedGrad = m_SaveVRImageButton.GetComponent<GradientColor>();
            unselectedGrad.colorTop = m_NotSelectedTopColor;
            unselectedGrad.colorBottom = m_NotSelectedBottomColor;
            unselectedGrad.enabled = false;
            unselectedGrad.enabled = true;

            m_IsSaveEffectImage = true;

            m_TitleText.text = "效果图";

            m_EffectText.color = m_SelectedTextColor;
            m_VRImageText.color = m_UnSelectedTextColor;

            m_EffectImageExternalObject.SetActive(true);
            m_VRImageExternalObject.SetActive(false);

            // Every tab switch calls ReleaseSelected on the size selection that OnClickSaveImage
            // requires before saving.
            SelectedSaveImageType.ReleaseSelected();
        }

        public void SetSelectVRImage()
        {
            Debuger.Log("SetSelectVRImage");
            var selectedGrad = m_SaveVRImageButton.GetComponent<GradientColor>();
            selectedGrad.colorTop = m_SelectedTopColor;
            selectedGrad.colorBottom = m_SelectedBottomColor;
            selectedGrad.enabled = false;
            selectedGrad.enabled = true;


            var unselectedGrad = m_SaveEffectImageButton.GetComponent<GradientColor>();
            unselectedGrad.colorTop = m_NotSelectedTopColor;
            unselectedGrad.colorBottom = m_NotSelectedBottomColor;
            unselectedGrad.enabled = false;
            unselectedGrad.enabled = true;

            m_IsSaveEffectImage = false;

            m_EffectText.color = m_UnSelectedTextColor;
            m_VRImageText.color = m_SelectedTextColor;

            m_EffectImageExternalObject.SetActive(false);
            m_VRImageExternalObject.SetActive(true);

            m_TitleText.text = "全景图";

            SelectedSaveImageType.ReleaseSelected();
        }

        public override void setUIData(DataNotConfuser.UIData _data)
        {
        }

        //=======================================================================
        //
        // OnClick
        //
        //=======================================================================
        void OnClickChangeToVRImage()
        {
            SetSelectVRImage();
        }


        void OnClickChangeToEffectImage()
        {
            SetSelectEffectImage();
        }

        void OnClickCancelSave()
        {
            // Deletes the files of any capture made since opening, so cancelling leaves nothing at
            // the stored paths.
            if (m_VRImageUrl != null)
            {
                DeleteImage(m_VRImageUrl);
                m_VRImageUrl = null;
            }
            if (m_EffectImageUrl != null)
            {
                DeleteImage(m_EffectImageUrl);
                m_EffectImageUrl = null;
            }
            RemoveAllListener();
            gameObject.SetActive(false);
        }

        void OnClickSaveImage()
        {
            Debuger.Log("OnClickSaveImage!!!");
            // Saving needs a chosen size, whose m_ResolutionSize sets the final capture size;
            // without one a short snackbar prompt appears and the listeners stay attached.
            if (SelectedSaveImageType.m_SelectedSaveImageType == null)
            {
                var action = new System.Action(() =>
                {
                    Debuger.Log("Action clicked");
                }
                );
                SnackbarManager.Show("请选择保存的尺寸",0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255),18,string.Empty,action);
                return;
            }
            // Listeners stay off for the whole save; the save coroutine restores them when it
            // ends.
            RemoveAllListener();
            if (m_IsSaveEffectImage)
            {
                StartCoroutine(AddEffectImageThread());
            }
            else
            {
                StartCoroutine(AddVRImageThread());
            }
            Debuger.Log("Finish OnClickSaveImage!");
        }


        //=======================================================================
        //
        // Save Image
        //
        //=======================================================================
        IEnumerator AddEffectImageThread()
        {
            // Reuses the path from the preview capture when one exists, so the full-size capture
            // overwrites that file.
            if (m_EffectImageUrl == null)
            {
                m_EffectImageUrl = Config.PathScreenShotsImg;
            }
            // Example: a selected size of 3840×2160 gives Rect(0,0,3840,2160), and
            // CaptureCameraThread renders and saves at that size.
            var rect = new Rect(0, 0, SelectedSaveImageType.m_SelectedSaveImageType.m_ResolutionSize.x, SelectedSaveImageType.m_SelectedSaveImageType.m_ResolutionSize.y);

            if (SViewManage.instance)
                Debuger.LogError("当前的视角是:" + (SViewManage.instance.GetViewMode().ToString()));

            // Same camera rule as CaptureEffectImage: the main camera with no SViewManage or in D3
            // mode, otherwise the bird-view camera.
            if (!SViewManage.instance)
            {
                yield return StartCoroutine(CaptureCameraThread(Camera.main, rect, m_EffectImageUrl));
            }
            else
            {
                if (SViewManage.instance.GetViewMode() == SViewManage.view.D3)
                {
                    yield return StartCoroutine(CaptureCameraThread(Camera.main, rect, m_EffectImageUrl));
                }
                else
                {
                    yield return StartCoroutine(CaptureCameraThread(mBirdViewCamera, rect, m_EffectImageUrl));
                }
            }
            while (m_EffectImageTexture == null)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Uploads only once the texture exists, then clears all capture state so the next
            // opening starts fresh.
            yield return StartCoroutine(APIConnection.instance.AddEffectImage(m_EffectImageTexture, m_EffectImageUrl));
            m_EffectImageTexture = null;
            m_EffectImageUrl = null;
            m_VRImageTexture = null;
            m_VRImageUrl = null;
            StartListen(); //由于RemoveAllListener被挪动到了开始生成图片的阶段，所以需要在这里重新开始监听
            // Deactivating runs OnDisable, which restores SetTransMoveState.
            gameObject.SetActive(false);
        }


        IEnumerator AddVRImageThread()
        {
            // Levels the camera for the panorama by looking 3 units along its forward vector
            // projected onto the horizontal plane: forward (0,-0.6,0.8) projects to (0,0,0.8) and
            // normalises to (0,0,1), removing pitch but keeping heading. The saved rotation is
            // restored once both images exist.
            var oldCamRotation = Camera.main.transform.rotation;
            Camera.main.transform.LookAt(Camera.main.transform.position + Vector3.ProjectOnPlane(Camera.main.transform.forward, Vector3.up).normalized * 3f);
            RemoveAllListener();
            m_IsSaveEffectImage = false;

            m_VRImageUrl = Config.PathFullViewImg;
            Debuger.Log("m_VRImageUrl：" + m_VRImageUrl);

            LS360VRCamera cam360 = LS360VRCamera.Instance();
            if (!cam360)
            {
                Debuger.LogError("no find LS360VRCamera");
            }
            if (!cam360.targetCamera)
            {
                Debuger.LogError("360Camera is Null");
                // A 360 camera with no target falls back to Camera.main.
                cam360.targetCamera = Camera.main;
            }
            // Only the width of the selected size is passed to the 360 camera.
            cam360.stillResolutionWidth = (int)SelectedSaveImageType.m_SelectedSaveImageType.m_ResolutionSize.x;
            cam360.My_CaptureScreens360(Camera.main.transform.position, m_VRImageUrl);
            // Returns once the panorama file is written and loaded into m_VRImageTexture.
            yield return StartCoroutine(CaptureVRCameraThread());

            //wait for image generating
            while (m_EffectImageTexture == null)
            {
                yield return new WaitForSeconds(0.1f);
            }
            //wait for 360 image generating
            while (m_VRImageTexture == null)
            {
                yield return new WaitForSeconds(0.1f);
            }

            Camera.main.transform.rotation = oldCamRotation;

            // This coroutine never captures the flat image, so the rendering uploaded here, with
            // its path, comes from an earlier CaptureCameraThread such as the preview from
            // EnableSaveImageUI; the first wait loop holds until that texture exists.
            yield return StartCoroutine(APIConnection.instance.AddVRImage(m_EffectImageTexture, m_EffectImageUrl, m_VRImageTexture, m_VRImageUrl));
            m_EffectImageTexture = null;
            m_EffectImageUrl = null;
            m_VRImageTexture = null;
            m_VRImageUrl = null;
            StartListen(); //由于RemoveAllListener被挪动到了开始生成图片的阶段，所以需要在这里重新开始监听
            gameObject.SetActive(false);
        }

        void CaptureEffectImage(Rect rect)
        {
            RemoveAllListener();
            m_IsSaveEffectImage = true;
            m_EffectImageUrl = Config.PathScreenShotsImg;
            Debuger.Log("m_EffectImageUrl：" + m_EffectImageUrl);
            if (!SViewManage.instance)
            {
                StartCoroutine(CaptureCameraThread(Camera.main, rect, m_EffectImageUrl));
            }
            else
            {
                if (SViewManage.instance.GetViewMode() == SViewManage.view.D3)
                {
                    StartCoroutine(CaptureCameraThread(Camera.main, rect, m_EffectImageUrl));
                }
                else
                {
                    StartCoroutine(CaptureCameraThread(mBirdViewCamera, rect, m_EffectImageUrl));
                }
            }
        }

        /// <summary>
        /// Starts a panorama capture without uploading; unlike AddVRImageThread it returns when no
        /// LS360VRCamera exists and leaves the camera rotation and resolution unchanged.
        /// </summary>
        void CaptureVRImage()
        {
            RemoveAllListener();
            m_IsSaveEffectImage = false;
            m_VRImageUrl = Config.PathFullViewImg;
            Debuger.Log("m_VRImageUrl：" + m_VRImageUrl);
            LS360VRCamera cam360 = LS360VRCamera.Instance();
            if (!cam360)
            {
                Debuger.LogError("no find LS360VRCamera");
                return;
            }
            if (!cam360.targetCamera)
            {
                Debuger.LogError("360Camera is Null");
                cam360.targetCamera = Camera.main;
            }
            cam360.My_CaptureScreens360(Camera.main.transform.position, m_VRImageUrl);
            StartCoroutine(CaptureVRCameraThread());
        }

        IEnumerator CaptureVRCameraThread()
        {
            var dialog =DialogManager.ShowProgressLinear("正在生成全景图", "运行中", MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false);
            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                Debuger.Log("Wait Capture VR Image!");
                // The file appearing is not enough, since capture may still be running; polling
                // every 0.05 s stops only once the 360 camera also reports it is not Capturing.
                if (File.Exists(m_VRImageUrl) && !LS360VRCamera.Instance().Capturing)
                {
                    break;
                }
            }
            // A further one-second pause before the file is read.
            yield return new WaitForSeconds(1.0f);
            string url = "file://" + m_VRImageUrl;
            Debuger.LogError("m_VRImageUrl: " + m_VRImageUrl);
            WWW www = new WWW(url);
            yield return www;
            if (www.error != null)
            {
                Debuger.LogError(url);
                Debuger.LogError(www.error);
            }
            m_VRImageTexture = www.texture;
            Debuger.Log("Finish Load VR Image!");
            www.Dispose();
            dialog.Hide();
            yield return null;
        }

        IEnumerator CaptureCameraThread(Camera camera, Rect rect, string path)
        {
            var dialog =DialogManager.ShowProgressLinear("正在生成效果图", "运行中", MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY), false);
            // Render target matching the rect with a 24-bit depth buffer; a 1920×1080 rect renders
            // at 1920×1080.
            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 24);
            camera.targetTexture = rt;
            camera.Render();

            // ReadPixels reads from the active render texture, so it must be set first; the rect
            // starts at the origin and covers the whole target.
            RenderTexture.active = rt;
            m_EffectImageTexture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            m_EffectImageTexture.ReadPixels(rect, 0, 0);
            m_EffectImageTexture.Apply();
            // Camera target and active texture are reset before the render texture is destroyed,
            // so neither still points at it and the camera draws to the screen again.
            camera.targetTexture = null;
            RenderTexture.active = null;
            DestroyImmediate(rt);
            // The preview shows the same texture with a centred pivot.
            m_DisplayCaptureResult.sprite = Sprite.Create(m_EffectImageTexture, new Rect(0, 0, m_EffectImageTexture.width, m_EffectImageTexture.height), new Vector2(0.5f, 0.5f));
            
            byte[] bytes = m_EffectImageTexture.EncodeToPNG();
            // All work runs in one frame before the single yield, so m_EffectImageTexture is
            // already set when callers resume.
            File.WriteAllBytes(path, bytes);

            dialog.Hide();
            yield return null;
        }

        /// <summary>
        /// Returns true only when a file existed at the path and was deleted.
        /// </summary>
        public static bool DeleteImage(string _url)
        {
            if (File.Exists(_url))
            {
                File.Delete(_url);
                return true;
            }
            return false;
        }
    }
}
