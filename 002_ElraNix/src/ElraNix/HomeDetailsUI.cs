/*
 * Shows the details page for one house, design or work, fetched from the server by id.
 * loadDataById maps the numeric type to a HouseInfoType, shows the page and starts
 * loadHouseDetailsDataThread. That coroutine posts the user id, token and house id, and on reply
 * code "1001" it parses the reply and passes it through setUIData to setHouseDetailsData.
 * setHouseDetailsData fills the title, description, QR code, main image and icon lists, shows or
 * hides buttons by type, builds a HouseDesignContent and hands it to the download-state component.
 * The button handlers then work on the stored id, type, shown image and details data, and resetUI
 * and refreshUI reload from the stored id and type.
 */
using BestHTTP;
using LitJson;
using MaterialUI;
using ElraNix.DataNotConfuser;
using ElraNix.ImageList;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix
{
    public class HomeDetailsUI : UIInterface
    {
        /// <summary>
        /// Set in Awake, so it points to the most recently awakened instance.
        /// </summary>
        public static HomeDetailsUI instance;

        public Image displayImage;

        public Text tileText;
        public Text description;
        public GameObject houseShadowBar;
        public ImageIconList imageIconList;

        public Button backBtn;
        public Button favorBtn;
        [SerializeField]
        private Button m_SetCoverImageButton;

        public String m_HouseID;
        /// <summary>
        /// Raw type number from loadDataById. It is kept so reloads use the same type, and it is
        /// passed on to the download state.
        /// </summary>
        public int m_Type = 1;
        [SerializeField]
        private Button m_GoToVRButton;

        public HouseInfoType m_HouseInfoType = HouseInfoType.House;

        /// <summary>
        /// Latest details received. OnClickGotoFullView reads its panorama list.
        /// </summary>
        private HouseDetailsData2 m_HouseDetailsData2;

        [SerializeField]
        private HouseDetailsDownloadState m_HouseDetailsDownloadState;

        private HouseDesignContent m_HouseDesignContent;

        [SerializeField]
        private Text m_ModifyDateText;

        /// <summary>
        /// Id of the effect image now shown. setDisplayImage changes it only when it is given a
        /// non-null id, and OnClickSetCoverImage sends it.
        /// </summary>
        public String m_DisplayImageId;

        /// <summary>
        /// URL of the shown image. OnClickSaveImage takes the saved file name from it.
        /// </summary>
        private string m_DisplayImageUrl;

        [SerializeField]
        private Button m_MoveToVirtualButton;

        [SerializeField]
        private Button m_SaveImage;

        [SerializeField]
        private QRCodeLoader m_QRCodeLoader;

        [SerializeField]
        private Button m_ViewVRImageButton;

        [SerializeField]
        private VRImageIconList m_VRImageIconList;

        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Type mapping: 1 is House with save hidden, 3 or 6 is Design, 5 is Work. Any other value
        /// logs an error and keeps the previous HouseInfoType; for example, 4 after a house load
        /// still counts as House.
        /// </summary>
        public override void loadDataById(String _id, int _type = 1)
        {
            m_HouseID = _id;
            if (_type == 1)
            {
                m_HouseInfoType = HouseInfoType.House;
                m_SaveImage.gameObject.SetActive(false);
            }
            else if (_type == 3 || _type == 6)
            {
                m_HouseInfoType = HouseInfoType.Design;
                m_SaveImage.gameObject.SetActive(true);
            }
            else if (_type == 5)
            {
                m_HouseInfoType = HouseInfoType.Work;
                m_SaveImage.gameObject.SetActive(true);
            }
            else
            {
                m_SaveImage.gameObject.SetActive(true);
                Debuger.LogError("请设置正确的信息类型！");
            }

            this.gameObject.SetActive(true);
            m_Type = _type;
            // Cleared so that content from the previous house is not kept before the new reply
            // arrives.
            m_HouseDesignContent = null;
            StartCoroutine(loadHouseDetailsDataThread(_id));
        }

        void OnEnable()
        {
        }

        void Start()
        {
            favorBtn.onClick.AddListener(setFavorState);
            m_GoToVRButton.onClick.AddListener(OnClickLoadVRScene);
            m_MoveToVirtualButton.onClick.AddListener(OnClickMove2Virtual);
            m_SaveImage.onClick.AddListener(OnClickSaveImage);
            m_SetCoverImageButton.onClick.AddListener(OnClickSetCoverImage);
            m_ViewVRImageButton.onClick.AddListener(OnClickGotoFullView);
        }

        public override void resetUI()
        {
            loadDataById(m_HouseID, m_Type);
        }

        public override void setUIData(UIData _data)
        {
            // Only HouseDetailsData2 is accepted; any other UIData is logged and ignored.
            if (_data is HouseDetailsData2)
            {
                setHouseDetailsData(_data as HouseDetailsData2);
            }
            else
            {
                Debuger.LogError("这里输入的类型错误");
            }
        }

        private void setHouseDetailsData(HouseDetailsData2 _data)
        {
            m_HouseDetailsData2 = _data;
            bool _isFavor = false;
            // A null if_collect counts as not favourited; only "1" marks the item as a favourite.
            if (_data.if_collect == null)
            {

            }
            else if (_data.if_collect.Equals("1"))
            {
                _isFavor = true;
            }
            if (favorBtn != null)
            {
                favorBtn.GetComponent<FavorStateSetting>().setFavorState(_isFavor);
            }

            tileText.text = _data.house_mes.name;
            description.text = _data.house_mes.content;

            LoadQRCoder(_data.house_mes.house_id, "house");

            // The first effect image becomes the main image. With an empty list the previously
            // shown image and id stay as they were.
            if (_data.house_img_effect.Count != 0)
            {
                setDisplayImage(UrlManager.GetImageUrl(_data.house_img_effect[0].effect_img_big), _data.house_img_effect[0].effect_id);
            }

            setNormalIconList(_data);
            // The panorama button appears only when at least one panorama image exists.
            if (_data.house_img_panorama == null || _data.house_img_panorama.Count == 0)
            {
                m_ViewVRImageButton.gameObject.SetActive(false);
            }
            else
            {
                m_ViewVRImageButton.gameObject.SetActive(true);
            }

            //根据“我的设计”设置
            if (m_HouseInfoType == HouseInfoType.Work)
            {
                // A known update time is shown with a trailing space; a missing one shows a dashed
                // placeholder.
                if (_data.house_mes.update_time != null)
                {
                    m_ModifyDateText.text = _data.house_mes.update_time + " ";
                }
                else
                {
                    m_ModifyDateText.text = "最后修改时间：----";
                }
                // Work items show the edit controls (date, move, set cover) and hide favourite;
                // the other types do the reverse.
                m_ModifyDateText.gameObject.SetActive(true);
                m_MoveToVirtualButton.gameObject.SetActive(true);
                m_SetCoverImageButton.gameObject.SetActive(true);
                this.favorBtn.gameObject.SetActive(false);
            }
            else
            {
                m_ModifyDateText.gameObject.SetActive(false);
                m_MoveToVirtualButton.gameObject.SetActive(false);
                m_SetCoverImageButton.gameObject.SetActive(false);
                this.favorBtn.gameObject.SetActive(true);
            }

            // asset_win is rewritten in place to a full image URL before house_mes goes into the
            // design content.
            _data.house_mes.asset_win = UrlManager.GetImageUrl(_data.house_mes.asset_win);
            // If there is no house_json, or it cannot be turned into content, the content just
            // wraps house_mes.
            if (_data.house_mes.house_json == null)
            {
                m_HouseDesignContent = new HouseDesignContent();
                m_HouseDesignContent.housemessage = _data.house_mes;
            }
            else
            {
                m_HouseDesignContent = HouseDesignManager.StaticGetHouseDesignContent(_data.house_mes.house_json);
                if (m_HouseDesignContent == null)
                {
                    m_HouseDesignContent = new HouseDesignContent();
                    m_HouseDesignContent.housemessage = _data.house_mes;
                }
            }

            m_HouseDetailsDownloadState.SetDownloadData(m_HouseDesignContent, m_Type, m_HouseID);
        }

        private void setNormalIconList(HouseDetailsData2 _data)
        {
            imageIconList.setDataList(_data, m_HouseInfoType);
        }

        /// <summary>
        /// Older data shape: passes cover icon, cover image and the URL lists. false marks the
        /// normal, non-VR list, while setVRIconList passes true.
        /// </summary>
        private void setNormalIconList(HouseDetailsData _data)
        {
            imageIconList.setDataList(_data.housecovericon, _data.housecoverimage, _data.houseiconurls, _data.houseimageurls, false);
        }

        private void setVRIconList(HouseDetailsData _data)
        {
            imageIconList.setDataList(_data.housecovervricon, _data.housecovervrimage, _data.vriconurls, _data.vrimageurls, true);
        }

        public void setDisplayImage(string url, string display_image_id = null)
        {
            // A null id keeps the previous id, so the id may belong to an earlier image while the
            // URL changes.
            if (display_image_id != null)
                m_DisplayImageId = display_image_id;
            m_DisplayImageUrl = url;
            
            ImageLoader imageLoader = displayImage.gameObject.GetComponent<ImageLoader>();
            // The image is loaded only if the display image carries an ImageLoader component.
            if (imageLoader != null)
                imageLoader.loadImage(url);
        }

        public IEnumerator loadHouseDetailsDataThread(String _id)
        {
            // POST form request. LoginUI.userData has to be filled, since user id and token are
            // read from it here.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetHouseDetailsUrl()), HTTPMethods.Post);

            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_id", _id);

            request.Send();
            // Yielding the request as a coroutine holds this method until the response has
            // arrived.
            yield return StartCoroutine(request);

            // With no response, result is null and the page is left unchanged.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);

            Debuger.Log("Request: " + request.ToString());

            if (result != null)
            {
                try
                {
                    // The reply is parsed once as PreUIData to read the code, then parsed again in
                    // full only on "1001".
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);

                    // Codes: "1000" logs an error, "1001" fills the page, "1002" does nothing, and
                    // "1003" sends the user back to log in. A parse exception is only logged.
                    if (predata.code.Equals("1000"))
                    {
                        Debuger.LogError("Error Info in HomeDetailsUI!");
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        HouseDetailsJson houseDetails = JsonMapper.ToObject<HouseDetailsJson>(result);
                        setUIData(houseDetails.data);
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else if (predata.code.Equals("1003"))
                    {
                        //账号异常
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }

        private void setFavorState()
        {
            // Without a loaded house id there is nothing to favourite.
            if (m_HouseID == null)
            {
                return;
            }

            // The button state is toggled first, and its new isFavor value is what gets sent to
            // the server.
            favorBtn.GetComponent<FavorStateSetting>().setFavorState();

            // Favourites are kept by kind, 1 for a house and 3 for a design, as the cards send
            // them; m_Type 6 (a design opened from the user's own list) is a design too.
            int _favorType = m_HouseInfoType == HouseInfoType.House ? 1 : 3;
            APIConnection.instance.changeFavorState(_favorType, m_HouseID, favorBtn.GetComponent<FavorStateSetting>().isFavor);
        }

        private void OnClickLoadVRScene()
        {
            // Starts the scene-data download, then LoadVRSceneThread waits for it to finish.
            m_HouseDetailsDownloadState.onClickDownloadSceneData();

            StartCoroutine(LoadVRSceneThread());
            //直接进行VR查看加载
            Debuger.LogError("目前测试中，暂时使用固定的参数！");
        }

        private IEnumerator LoadVRSceneThread()
        {
            // Checks every 0.2 seconds with no time limit and switches to the VR view only once
            // the download state sets m_IsLoadScene.
            while (!m_HouseDetailsDownloadState.m_IsLoadScene)
            {
                yield return new WaitForSeconds(0.2f);
            }
            Debuger.LogError("Remove!!!Here!!!");
            SViewManage.instance.SetView(SViewManage.view.VR);
        }

        private void OnClickMove2Virtual()
        {
            // Moving to virtual is allowed only for work items.
            if (m_HouseInfoType != HouseInfoType.Work)
            {
                Debuger.LogError("m_HouseInfoType is not work!");
                return;
            }

            // Confirming runs Move2Virtual; cancelling only shows a toast.
            DialogManager.ShowAlert("是否确认转移到“我的样板间”？请确认设计已全部完成哦~",
                                    () =>
                                    {
                                        StartCoroutine(Move2Virtual());
                                    },
                                    "确认", string.Empty, MaterialIconHelper.GetRandomIcon(), () =>
                                    {
                                        MaterialUI.ToastManager.Show("取消");
                                    }, "否");
        }

        private IEnumerator Move2Virtual()
        {
            yield return StartCoroutine(APIConnection.instance.ChangeDesignToVirtual(m_HouseID));
        }

        private void OnClickSaveImage()
        {
            if (m_DisplayImageUrl != null)
            {
                // The file name is the last path segment of the URL; for example, ".../img/a.png"
                // saves as "a.png".
                SaveFile.SavePngFile(Path.GetFileName(m_DisplayImageUrl), m_DisplayImageUrl);
            }
        }

        private void OnClickSetCoverImage()
        {
            // Needs an effect image id; nothing is sent until one has been shown.
            if (m_DisplayImageId != null)
            {
                StartCoroutine(APIConnection.instance.SetCoverImage(m_DisplayImageId, m_HouseID));
            }
        }

        private void LoadQRCoder(string _id, string _type)
        {
            m_QRCodeLoader.loadImage(_id, _type);
        }

        /// <summary>
        /// Deletes an effect image on the server by id and then reacts to the reply code.
        /// </summary>
        public void RemoveEffectImage(string _effect_id)
        {
            StartCoroutine(RemoveEffectImageThread(_effect_id));
        }

        private IEnumerator RemoveEffectImageThread(string _effect_id)
        {
            PreUIData _preUIData = new PreUIData();
            yield return StartCoroutine(APIConnection.instance.RemoveEffectImageThread(_effect_id, _preUIData));
            // "1001": success notice, then a full reload so the list drops the deleted image.
            // "1003": the cover image cannot be deleted. Any other code: deletion failed.
            if (_preUIData.code.Equals("1001"))
            {
                SnackbarManager.Show("删除效果图成功", 0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                {
                    Debuger.Log("Action clicked");
                });
                loadDataById(m_HouseID, m_Type);
            }
            else if (_preUIData.code.Equals("1003"))
            {
                SnackbarManager.Show("Oops,封面图片不能删除哦！", 0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                {
                    Debuger.Log("Action clicked");
                });
            }
            else
            {
                SnackbarManager.Show("Oops,图片删除失败！", 0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                {
                    Debuger.Log("Action clicked");
                });
            }

            yield return null;
        }

        private void OnClickGotoFullView()
        {
            // Shows a notice and stops when the loaded details have no panoramas.
            if (m_HouseDetailsData2.house_img_panorama == null || m_HouseDetailsData2.house_img_panorama.Count == 0)
            {
                SnackbarManager.Show("本户型没有全景图哦！", 0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
                {
                    Debuger.Log("Action clicked");
                });
                return;
            }
            // Opening the full view needs UIManager; without it the problem is only logged.
            if (UIManager.instance != null)
            {
                UIManager.instance.GoToFullView(m_HouseDetailsData2, m_HouseInfoType);
            }
            else
            {
                Debuger.LogError("UIManager.instance 为空！");
            }
        }

        public override void refreshUI()
        {
            // Same reload as resetUI.
            loadDataById(m_HouseID, m_Type);
        }
    }
}
