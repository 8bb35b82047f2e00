/*
 * Runs the save-design dialog. It collects a design name, a description and a set of chosen
 * styles, shows the scene's effect images as example photos, and posts the design to the server as
 * a form. Style buttons built by DynamicLoadStyleBtn add or remove themselves in the static
 * m_SelectedStyleList, and the name and content fields store their trimmed text only when editing
 * ends. The save button runs CheckContent first, then chooses one of three coroutines from
 * m_SaveType and HouseDesignManager.instance.mPreType. Each coroutine reads shared state from
 * HouseDesignManager, LoginUI and the selection list, and acts only on a reply whose code is 1001.
 */
namespace ElraNix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using BestHTTP;
    using LitJson;
    using ElraNix.Pack;

    public class DesignSave : UIInterface
    {
        /// <summary>
        /// Set in Awake to the instance that woke last; nothing in this class clears it.
        /// </summary>
        public static DesignSave instance;

        /// <summary>
        /// DynamicLoadStyleBtn appends every button it sets up here, including the template
        /// m_pDesignStyleBtn itself for the first style. Nothing in this class removes entries.
        /// RefreshHouseDesignStyle walks this list to sync each button's state.
        /// </summary>
        public List<DesignStyleBtn> m_DesignStyleBtnList = new List<DesignStyleBtn>();

        [SerializeField] private Button m_SaveHouseDesignButton;

        [SerializeField] private Button m_DesignSaveMask;

        /// <summary>
        /// OnClickSaveHouseDesign switches on this value. SaveWorkDesign runs SaveWorkDesign.
        /// SavaAsNewHouseDesign runs SaveAsNewHouseDesign when mPreType is 5 and SaveHouseDesign
        /// otherwise. Any other value also runs SaveHouseDesign.
        /// </summary>
        public SaveType m_SaveType = SaveType.SavaAsNewHouseDesign;

        private bool m_bIsStart = false;

        //  Reference of the example room photo prefab
        [SerializeField] private Image m_pPreExampleRoomImg;

        /// <summary>
        /// Parent of the example photo list; DynamicLoadImage activates it before it fills
        /// m_pExampleRoomView.
        /// </summary>
        [SerializeField] private GameObject m_pExampleRoomImgView;

        /// <summary>
        /// Start sets this to false before it requests the house types, and LoadStyleLabelThread
        /// requests them again whenever it finds the flag false. Nothing in this class sets it back
        /// to true.
        /// </summary>
        public bool m_IsStyleLoaded = true;

        [SerializeField] private InputField m_DesignNameInputField;

        [SerializeField]
        private InputField m_DesignContentInputField;

        /// <summary>
        /// Trimmed copies of the name and content fields, written only when editing ends. They stay
        /// null until then, and CheckContent rejects null the same way it rejects an empty string.
        /// </summary>
        private string m_DesignNameStr;

        private string m_DesignContentStr;

        /// <summary>
        /// m_fDefWidth, m_fDefHeight and m_fSpacing size the example photo content in FitSize. One
        /// photo row adds m_fSpacing to the base height.
        /// </summary>
        private readonly float m_fDefWidth = 872.0f;

        private readonly float m_fDefHeight = 280.0f;

        private readonly float m_fSpacing = 129.0f;

        /// <summary>
        /// Template style button. DynamicLoadStyleBtn uses it for the first style and clones it for
        /// every further style, placing each clone under the template's parent.
        /// </summary>
        [SerializeField] private DesignStyleBtn m_pDesignStyleBtn;

        [SerializeField] private GameObject m_pDeignStylePanel;

        /// <summary>
        /// Photos per row; FitSize divides the photo count by this to get the row count.
        /// </summary>
        readonly int m_nColumnCount = 5;

        [SerializeField] private GameObject m_pContentView; // ["Panel"]/["Design Style"]/["Content"]

        [SerializeField] private GameObject m_pExampleRoomView; // ["Panel"]/["Example Photo"]/["Scroll view"].["Content"]

        [SerializeField] private Button mCloseButton;

        private void Awake()
        {
            instance = this;
        }


        private void Start()
        {
            // On the first activation OnEnable runs before Start, so LoadStyleLabelThread still
            // sees the initial true and skips its own request. This line and the next then make
            // the only request for that activation. Later activations find the flag false, so
            // LoadStyleLabelThread requests the house types again.
            m_IsStyleLoaded = false;
            StartCoroutine(APIConnection.instance.LoadHouseType(this));

            // The mask behind the dialog and the close button both only deactivate the dialog. The
            // typed text and the selected styles are kept for the next opening.
            m_SaveHouseDesignButton.onClick.AddListener(OnClickSaveHouseDesign);
            m_DesignSaveMask.onClick.AddListener(OnClickCancelSaveDesign);
            mCloseButton.onClick.AddListener(OnClickCancelSaveDesign);

            AddInputFieldListen();
        }

        public override void setUIData(DataNotConfuser.UIData _data)
        {
            // The passed data is ignored; the method only logs.
            Debuger.Log("初始化设计数据");
        }

        /// <summary>
        /// Shared by every DesignStyleBtn through its state setter, which adds or removes the
        /// button. The save coroutines join the m_id of the entries with commas, in list order.
        /// Being static, the list outlives any single dialog instance.
        /// </summary>
        [SerializeField]
        public static List<DesignStyleBtn> m_SelectedStyleList = new List<DesignStyleBtn>();




        private void OnEnable()
        {
            StartCoroutine(LoadStyleLabelThread());

            // Touch input stays off while the dialog is open; OnDisable turns it back on.
            UIManager.instance.m_EasyTouch.SetActive(false);

            // Only the dictionary keys are used. They are passed to DynamicLoadImage as the local
            // file paths of the example photos, so no photos are rebuilt when the dictionary is
            // empty.
            if (HouseDesignManager.instance.m_EffectImage_Dict != null &&
       HouseDesignManager.instance.m_EffectImage_Dict.Count != 0)
            {
                List<string> imagePaths = new List<string>();
                foreach (var effectImage in HouseDesignManager.instance.m_EffectImage_Dict)
                {
                    imagePaths.Add(effectImage.Key);
                }
                DynamicLoadImage(imagePaths);
            }
        }

        private IEnumerator LoadStyleLabelThread()
        {
            // Paired with SetTransMoveState(true) in OnDisable, so movement is blocked only while
            // the dialog is shown.
            UIManager.SetTransMoveState(false);
            if (!m_IsStyleLoaded)
            {
                // Waits for the house types before it hides the style panel, so the panel starts
                // closed each time the dialog opens; Click_DesignStyleBtn toggles it afterwards.
                yield return StartCoroutine(APIConnection.instance.LoadHouseType(this));
            }
            m_pDeignStylePanel.SetActive(false);
            yield return null;
        }

        private void OnDisable()
        {
            UIManager.SetTransMoveState(true);
            UIManager.instance.m_EasyTouch.SetActive(true);
        }

        public void DynamicLoadImage(List<string> szPath)
        {
            // Every Image found under the content view is destroyed before the new photos are
            // added. DestroyImmediate removes them within this call instead of at the end of the
            // frame.
            Image[] oldImages = m_pExampleRoomView.GetComponentsInChildren<Image>();
            m_pExampleRoomImgView.SetActive(true);
            for (int a = 0; a < oldImages.Length; a++)
            {
                DestroyImmediate(oldImages[a].gameObject);
            }
            for (int i = 0; i < szPath.Count; i++)
            {
                Image newPhotoImage  = Instantiate(m_pPreExampleRoomImg);
                newPhotoImage.transform.SetParent(m_pExampleRoomView.transform);
                Debuger.LogError("设置效果图");
                newPhotoImage.transform.localScale = Vector3.one;
                ImageLoader im = newPhotoImage.GetComponent<ImageLoader>();
                if (im == null)
                {
                    im = newPhotoImage.gameObject.AddComponent<ImageLoader>();
                }
                im.loadImage("file://" + szPath[i]);
            }
            // Sizes the content from the number of paths, not from how many images actually load.
            FitSize(szPath.Count);
        }


        public void AddInputFieldListen()
        {
            // onEndEdit passes the final text, but both handlers read the input field directly and
            // trim it.
            m_DesignNameInputField.onEndEdit.AddListener(SetDesignName);
            m_DesignContentInputField.onEndEdit.AddListener(SetDesignContent);
        }

        private void SetDesignName(string _s)
        {
            Debuger.Log("SetDesignName " + _s);
            m_DesignNameStr = m_DesignNameInputField.text.Trim();
        }

        private void SetDesignContent(string _s)
        {
            Debuger.Log("SetDesignName " + _s);
            m_DesignContentStr = m_DesignContentInputField.text.Trim();
        }




        /// <summary>
        /// Fills the style buttons from server data. The first style reuses the template button
        /// itself, and each further style clones the template under the same parent. A style starts
        /// selected only when _selected_ids is given and contains its style_id. Because Init sets
        /// state, selected buttons join m_SelectedStyleList at once. For example, styles A, B and C
        /// with _selected_ids {C} leave A on the template and B unselected, while C is selected and
        /// added to the selection list. An empty sz changes nothing.
        /// </summary>
        public void DynamicLoadStyleBtn(List<DataNotConfuser.HouseStyleData> sz, List<string> _selected_ids = null)
        {

            Debuger.Log("根据服务器数据修正风格");

            if (sz.Count >= 1)
            {
                if (_selected_ids != null)
                {
                    if (_selected_ids.Contains(sz[0].style_id))
                    {
                        m_pDesignStyleBtn.Init(sz[0].style_name, sz[0].style_id, true);
                    }
                    else
                    {
                        m_pDesignStyleBtn.Init(sz[0].style_name, sz[0].style_id, false);
                    }
                }
                else
                {
                    m_pDesignStyleBtn.Init(sz[0].style_name, sz[0].style_id, false);
                }
                m_DesignStyleBtnList.Add(m_pDesignStyleBtn);
            }

            for (int i = 1; i < sz.Count; i++)
            {
                GameObject newBtn = Instantiate(m_pDesignStyleBtn.gameObject);

                // Clones share the template's parent and get unit scale, so they sit in the same
                // layout as the first button.
                newBtn.transform.SetParent(m_pDesignStyleBtn.transform.parent);

                newBtn.transform.localScale = Vector3.one;

                DesignStyleBtn newDesignStyle = newBtn.GetComponent<DesignStyleBtn>();

                if (_selected_ids != null)
                {
                    if (_selected_ids.Contains(sz[i].style_id))
                    {
                        newDesignStyle.Init(sz[i].style_name, sz[i].style_id, true);
                    }
                    else
                    {
                        newDesignStyle.Init(sz[i].style_name, sz[i].style_id, false);
                    }
                }
                else
                {
                    newDesignStyle.Init(sz[i].style_name, sz[i].style_id, false);
                }

                m_DesignStyleBtnList.Add(newDesignStyle);
            }
			
        }

        public void Click_DesignStyleBtn()
        {
            // Flips the style panel between shown and hidden.
            m_pDeignStylePanel.SetActive(!m_pDeignStylePanel.activeInHierarchy);
        }

        /// <summary>
        /// Syncs each listed button with the ids that HouseDesignManager reports as selected.
        /// Setting state also adds the button to m_SelectedStyleList or removes it, so the shared
        /// selection follows the same ids. For example, ids {2} with buttons 1 and 2 leave only
        /// button 2 selected and listed.
        /// </summary>
        public void RefreshHouseDesignStyle()
        {
            List<string> selectedIds = HouseDesignManager.instance.GetHouseSelectedStyleList();

            if (m_DesignStyleBtnList == null)
            {
                return;
            }
            var btnCount = m_DesignStyleBtnList.Count;
            for (int a = 0; a < btnCount; a++)
            {

                if (selectedIds.Contains(m_DesignStyleBtnList[a].m_id))
                {
                    m_DesignStyleBtnList[a].state = true;

                }
                else
                {
                    m_DesignStyleBtnList[a].state = false;
                }
            }
        }

        /// <summary>
        /// Sets the content height from the number of photo rows. For example, 7 photos with 5 per
        /// row gives CeilToInt(1.4) = 2 rows, so the height is 280 + 129 × 2 = 538.
        /// </summary>
        private void FitSize(int examplePhotoCount)
        {
            int rowCount = Mathf.CeilToInt((float)examplePhotoCount / (float)m_nColumnCount);

            m_pContentView.GetComponent<RectTransform>().sizeDelta = new Vector2(m_fDefWidth, m_fDefHeight + m_fSpacing * rowCount);
        }




        private void OnClickSaveWork()
        {
            StopCoroutine(SaveWorkDesign());
            StartCoroutine(SaveWorkDesign());
        }

        private void OnClickSaveAsNewWork()
        {
            Debuger.LogError("Not Implemented!");
        }


        private void OnClickSaveHouseDesign()
        {
            

            // Nothing is sent unless a name, a description and at least one style are present.
            // CheckContent shows a snackbar for the first one that is missing.
            if (CheckContent() == false)
            {
                return;
            }

            if (m_SaveType == SaveType.SaveWorkDesign)
            {
                OnClickSaveWork();
                return;
            }
            else if (m_SaveType == SaveType.SavaAsNewHouseDesign)
            {
                // When mPreType is 5, a new-design save goes to SaveAsNewHouseDesign and creates a
                // house. Any other value updates the existing house through SaveHouseDesign.
                if (HouseDesignManager.instance.mPreType == 5)
                {
                    OnClickSaveAsNewHouseDesign();
                    return;
                }

                StopCoroutine(SaveHouseDesign());
                StartCoroutine(SaveHouseDesign());
                return;
            }
            else
            {
                StopCoroutine(SaveHouseDesign());
                StartCoroutine(SaveHouseDesign());
            }
        }

        private void OnClickSaveAsNewHouseDesign()
        {
            StopCoroutine(SaveAsNewHouseDesign());
            StartCoroutine(SaveAsNewHouseDesign());

        }

        public IEnumerator SaveWorkDesign()
        {
            // Posts to the update URL by default; an mType of 3 or 6 switches to the add URL.
            string url = UrlManager.GetUpdateHouseUrl();

            if (HouseDesignManager.instance.mType == 3 || HouseDesignManager.instance.mType == 6)
            {
                url = UrlManager.GetAddNewHouseUrl();
            }

            var request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            // house_id is left out when mType is 3, 6 or 8, and every other type sends it.
            if (HouseDesignManager.instance.mType == 3 || HouseDesignManager.instance.mType == 6 || HouseDesignManager.instance.mType == 8)
            {
            }
            else
            {
                request.AddField("house_id", HouseDesignManager.instance.house_id);
            }

            Debuger.LogError("户型的相关其他信息，需要仔细对一下！同时需要判断是否有选择风格！");

            request.AddField("name", m_DesignNameStr);

            // Joins the selected style ids with commas in list order: ids 2, 5 and 9 give "2,5,9".
            // An empty list sends an empty string, which the save button's CheckContent rejects
            // before any coroutine starts.
            var szNum = m_SelectedStyleList.Count;
            string StringCollect = string.Empty;
            if (szNum == 1)
            {
                StringCollect = m_SelectedStyleList[0].m_id;
            }
            else if (szNum > 1)
            {
                StringCollect = m_SelectedStyleList[0].m_id;
                for (int i = 1; i < szNum; i++)
                {
                    StringCollect += ("," + m_SelectedStyleList[i].m_id);
                }
            }
            request.AddField("style", StringCollect);
            request.AddField("area", HouseDesignManager.instance.m_HouseMessage.area); // 居室面积
            request.AddField("content", m_DesignContentStr);

            request.AddField("house_json", DesignJson.GenerateHouseDesignContent());


            // CheckString takes these shared house fields by ref, so any change it makes is
            // written back into HouseDesignManager's m_HouseMessage before the fields are added
            // below.
            StaticFunction.CheckString(ref HouseDesignManager.instance.m_HouseMessage.shi_num);
            StaticFunction.CheckString(ref HouseDesignManager.instance.m_HouseMessage.ting_num);
            StaticFunction.CheckString(ref HouseDesignManager.instance.m_HouseMessage.wei_num);
            StaticFunction.CheckString(ref HouseDesignManager.instance.m_HouseMessage.chu_num);
            StaticFunction.CheckString(ref HouseDesignManager.instance.m_HouseMessage.qu_id);

                
            request.AddField("shi_num", HouseDesignManager.instance.m_HouseMessage.shi_num);
            request.AddField("ting_num", HouseDesignManager.instance.m_HouseMessage.ting_num);
            request.AddField("wei_num", HouseDesignManager.instance.m_HouseMessage.wei_num);
            request.AddField("chu_num", HouseDesignManager.instance.m_HouseMessage.chu_num);
            request.AddField("qu_id", HouseDesignManager.instance.m_HouseMessage.qu_id);

            // Comma-joined product ids from GetProductIds. A product placed several times appears
            // once per placement.
            request.AddField("good_ids", GetProductIds());

            request.Send();

            // Resumes only after the request completes, so Response is read once the exchange is
            // over.
            yield return StartCoroutine(request);

            // A request with no response leaves result null, which keeps the dialog open below.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("URL:"+ url+ "SaveHouseDesign resutl =》" + result);
            if (result == null)
            {
                
            }
            else
            {
                try
                {
                    // The reply is parsed twice: first only for its code, then, for code 1001, as
                    // SaveHouseData to read the saved id. A parse failure is logged and leaves the
                    // dialog open.
                    DataNotConfuser.PreUIData predata = JsonMapper.ToObject<DataNotConfuser.PreUIData>(result);

                    // Only code 1001 does anything here: it shows a notice and closes the dialog
                    // when data is present. Every other code, like a missing reply, leaves the
                    // dialog open for another try.
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {

                        try
                        {
                            DataNotConfuser.SaveHouseData data = JsonMapper.ToObject<DataNotConfuser.SaveHouseData>(result);

                            if (data.data != null)
                            {
                                Debuger.Log("Save House: id: " + data.data.id + " , type ：" + data.data.type);
                                GalbevelNotice.DisplayNotices("保存设计成功", UIManager.instance.m_pMainCanvas.transform, 1f);
                                this.gameObject.SetActive(false);
                            }
                        }
                        catch (Exception e)
                        {
                            Debuger.Log(e.ToString());
                        }
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else if (predata.code.Equals("1009"))
                    {
                    }

                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }

        /// <summary>
        /// Updates the existing house by house_id; once the server has taken the save, converts it to
        /// virtual, exits design mode and closes the dialog.
        /// </summary>
        public IEnumerator SaveHouseDesign()
        {
            // Unlike SaveWorkDesign, this always posts to the update URL with house_id, and it
            // sends the room count fields without passing them through CheckString.
            string url = UrlManager.GetUpdateHouseUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("house_id", HouseDesignManager.instance.house_id);


            Debuger.LogError("户型的相关其他信息，需要仔细对一下！同时需要判断是否有选择风格！");

            request.AddField("name", m_DesignNameStr);

            var szNum = m_SelectedStyleList.Count;
            string StringCollect = string.Empty;
            if (szNum == 1)
            {
                StringCollect = m_SelectedStyleList[0].m_id;
            }
            else if (szNum > 1)
            {
                StringCollect = m_SelectedStyleList[0].m_id;
                for (int i = 1; i < szNum; i++)
                {
                    StringCollect += ("," + m_SelectedStyleList[i].m_id);
                }
            }
            request.AddField("style", StringCollect);
            request.AddField("area", HouseDesignManager.instance.m_HouseMessage.area); // 居室面积
            request.AddField("content", m_DesignContentStr);

            request.AddField("house_json", DesignJson.GenerateHouseDesignContent());
            request.AddField("shi_num", HouseDesignManager.instance.m_HouseMessage.shi_num);
            request.AddField("ting_num", HouseDesignManager.instance.m_HouseMessage.ting_num);
            request.AddField("wei_num", HouseDesignManager.instance.m_HouseMessage.wei_num);
            request.AddField("chu_num", HouseDesignManager.instance.m_HouseMessage.chu_num);
            request.AddField("qu_id", HouseDesignManager.instance.m_HouseMessage.qu_id);
            request.AddField("good_ids", GetProductIds());
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            // Set on code 1001 even when the body then fails to parse as SaveHouseData, so the
            // conversion and exit below depend on the code alone.
            bool saved = false;
            Debuger.Log("URL:" + url + "SaveHouseDesign resutl =》" + result);
            if (result == null)
            {
                
            }
            else
            {
                try
                {
                    DataNotConfuser.PreUIData predata = JsonMapper.ToObject<DataNotConfuser.PreUIData>(result);

                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {
                        saved = true;
                        try
                        {
                            DataNotConfuser.SaveHouseData data = JsonMapper.ToObject<DataNotConfuser.SaveHouseData>(result);

                            if (data.data != null)
                            {
                                Debuger.Log("Save House: id: " + data.data.id + " , type ：" + data.data.type);
                                GalbevelNotice.DisplayNotices("保存样板间成功！", UIManager.instance.m_pMainCanvas.transform, 1f);
                            }
                        }
                        catch (Exception e)
                        {
                            Debuger.Log(e.ToString());
                        }
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else if (predata.code.Equals("1009"))
                    {
                    }

                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            // Only a save the server took converts the design, leaves the design mode and closes the
            // dialog; otherwise the dialog stays open with the unsaved design.
            if (!saved)
            {
                yield break;
            }
            // ChangeDesignToVirtual runs to completion before design mode is left and the dialog
            // is hidden. The exit step is skipped when no DesignUI instance exists.
            yield return StartCoroutine(APIConnection.instance.ChangeDesignToVirtual(HouseDesignManager.instance.house_id));
            if (DesignUI.instance != null)
            {
                DesignUI.instance.ExitDesign();
            }
            this.gameObject.SetActive(false);
            yield return null;
        }

        /// <summary>
        /// Creates a new house instead of updating one. No house_id is sent, and the new effect
        /// image and panorama ids from HouseDesignManager are added. On code 1001 a returned id
        /// replaces HouseDesignManager.instance.house_id, so the ChangeDesignToVirtual call below
        /// uses the new house's id.
        /// </summary>
        public IEnumerator SaveAsNewHouseDesign()
        {
            string url = UrlManager.GetAddNewHouseUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);

            request.AddField("name", m_DesignNameStr);
            var szNum = m_SelectedStyleList.Count;
            string StringCollect = string.Empty;
            if (szNum == 1)
            {
                StringCollect = m_SelectedStyleList[0].m_id;
            }
            else if (szNum > 1)
            {
                StringCollect = m_SelectedStyleList[0].m_id;
                for (int i = 1; i < szNum; i++)
                {
                    StringCollect += ("," + m_SelectedStyleList[i].m_id);
                }
            }
            request.AddField("style", StringCollect);
            request.AddField("area", HouseDesignManager.instance.m_HouseMessage.area); // 居室面积
            request.AddField("content", m_DesignContentStr);

            request.AddField("house_json", DesignJson.GenerateHouseDesignContent());
            request.AddField("effect_ids", HouseDesignManager.instance.GetNewEffectIdsString());
            request.AddField("panorama_ids", HouseDesignManager.instance.GetNewVRImageIdsString());
            request.AddField("shi_num", HouseDesignManager.instance.m_HouseMessage.shi_num);
            request.AddField("ting_num", HouseDesignManager.instance.m_HouseMessage.ting_num);
            request.AddField("wei_num", HouseDesignManager.instance.m_HouseMessage.wei_num);
            request.AddField("chu_num", HouseDesignManager.instance.m_HouseMessage.chu_num);
            request.AddField("qu_id", HouseDesignManager.instance.m_HouseMessage.qu_id);
 
            request.AddField("good_ids", GetProductIds());
            request.Send();

            yield return StartCoroutine(request);



            string result = request.Response != null ? request.Response.DataAsText : null;
            bool saved = false;
            Debuger.Log("url:" + url + "SaveAsNewHouseDesign resutl =》" + result);
            if (result == null)
            {
                
            }
            else
            {
                try
                {
                    DataNotConfuser.PreUIData predata = JsonMapper.ToObject<DataNotConfuser.PreUIData>(result);

                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {
                        saved = true;
                        try
                        {
                            DataNotConfuser.SaveHouseData data = JsonMapper.ToObject<DataNotConfuser.SaveHouseData>(result);

                            if (data.data != null)
                            {
                                // When data.id is null, house_id keeps its previous value and no
                                // notice is shown. saved is already true, so the steps after the
                                // parse still run with the previous id.
                                if (data.data.id != null)
                                {
                                    HouseDesignManager.instance.house_id = data.data.id;
                                    GalbevelNotice.DisplayNotices("保存样板间成功！", UIManager.instance.m_pMainCanvas.transform, 1f);
                                }

                                Debuger.Log("Save As New House: id: " + data.data.id + " , type ：" + data.data.type);
                                Debuger.LogError("这里需要把保存的结果Type设置成样板间");
                            }
                        }
                        catch (Exception e)
                        {
                            Debuger.Log(e.ToString());
                        }
                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else
                    {
                        // Unlike the other two save coroutines, this one sends the user back to
                        // the login screen for any code other than 1000, 1001 or 1002.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                 

                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            if (!saved)
            {
                yield break;
            }
            // Waits for the conversion before it leaves design mode and hides the dialog, in the
            // same order as SaveHouseDesign.
            yield return StartCoroutine(APIConnection.instance.ChangeDesignToVirtual(HouseDesignManager.instance.house_id));

            if (DesignUI.instance != null)
            {
                DesignUI.instance.ExitDesign();
            }
            this.gameObject.SetActive(false);
        }



        private void OnClickCancelSaveDesign()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 检查是否填写名称和内容！
        /// </summary>
        /// <returns></returns>
        private bool CheckContent()
        {
            // Checks in a fixed order: name, then content, then the style list; the first failure
            // shows a snackbar and returns false. Null and an empty string fail alike. Because the
            // text is trimmed when editing ends, a name made only of spaces counts as empty. Text
            // still being edited has not yet reached these fields.
            if (m_DesignNameStr == null)
            {
                MaterialUI.SnackbarManager.Show("请设置设计方案名称之后再保存！",
                                            2.0f,
                                            new Color(0, 0, 0, 1.0f),
                                            new Color(255, 255, 255, 255),
                                            18,
                                            "",
                                            () =>
                                            {
                                                Debuger.Log("Action clicked");
                                            });
                return false;
            }
            else
            {
                if (m_DesignNameStr.Equals(""))
                {
                    MaterialUI.SnackbarManager.Show("请设置设计方案名称之后再保存！",
                                 2.0f,
                                 new Color(0, 0, 0, 1.0f),
                                 new Color(255, 255, 255, 255),
                                 18,
                                 "",
                                 () =>
                                 {
                                     Debuger.Log("Action clicked");
                                 });
                    return false;
                }
            }
            if (m_DesignContentStr == null)
            {
                MaterialUI.SnackbarManager.Show("请设置设计方案内容之后再保存！",
                                 1.0f,
                                 new Color(0, 0, 0, 1.0f),
                                 new Color(255, 255, 255, 255),
                                 18,
                                 "",
                                 () =>
                                 {
                                     Debuger.Log("Action clicked");
                                 });
                return false;
            }
            else
            {
                if (m_DesignContentStr.Equals(""))
                {
                    MaterialUI.SnackbarManager.Show("请设置设计方案内容之后再保存！",
                                 1.0f,
                                 new Color(0, 0, 0, 1.0f),
                                 new Color(255, 255, 255, 255),
                                 18,
                                 "",
                                 () =>
                                 {
                                     Debuger.Log("Action clicked");
                                 });
                    return false;
                }
            }


            if (m_SelectedStyleList == null)
            {
                MaterialUI.SnackbarManager.Show("请选择设计风格之后再保存！！",
                                             1.0f,
                                             new Color(0, 0, 0, 1.0f),
                                             new Color(255, 255, 255, 255),
                                             18,
                                             "",
                                             () =>
                                             {
                                                 Debuger.Log("Action clicked");
                                             });
                return false;
            }
            // Fails when no style button is currently in the selected state.
            if (m_SelectedStyleList.Count == 0)
            {
                MaterialUI.SnackbarManager.Show("请选择设计风格之后再保存！！",
                                                1.0f,
                                                new Color(0, 0, 0, 1.0f),
                                                new Color(255, 255, 255, 255),
                                                18,
                                                "",
                                                () =>
                                                {
                                                    Debuger.Log("Action clicked");
                                                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// 通过设计方案中产品列表获取产品ID列表
        /// </summary>
        /// <returns></returns>
        string GetProductIds()
        {
            // Gathers goods ids from two sources and joins them with commas. First comes one entry
            // for each object stored under each product in data_obj_list_dict. Then comes the
            // trimmed id of each active preset product whose PresetProductBehaviour has a
            // non-blank id. For example, a product g1 with 2 stored objects plus an active preset
            // product p7 gives "g1,g1,p7".
            List<string> productIds = new List<string>();

            // ① I/O方式获取产品列表（历史遗留问题）
            if (HouseDesignManager.instance.data_obj_list_dict != null &&
                HouseDesignManager.instance.data_obj_list_dict.Count != 0)
            {
                foreach (var v in HouseDesignManager.instance.data_obj_list_dict)
                {
                    DataNotConfuser.ProductBaseData _productbasedata = v.Key as DataNotConfuser.ProductBaseData;
                    // The size of the list stored under each product sets how many times its
                    // goods_id repeats.
                    var _szNumber = HouseDesignManager.instance.data_obj_list_dict[_productbasedata].Count;
                    for (int i = 0; i < _szNumber; i++)
                    {
                        productIds.Add(_productbasedata.goods_id);
                    }
                }
            }
            // ② 获取预设场景上拖拽进来的产品列表
            if (PreSceneManager.instance != null && PreSceneManager.instance.productList != null)
            {
                int szNumber = PreSceneManager.instance.productList.Count;
                for (int i = 0; i < szNumber; i++)
                {
                    // Null and inactive entries are skipped, so hidden preset products are not
                    // sent.
                    if (PreSceneManager.instance.productList[i] != null)
                    {
                        if (PreSceneManager.instance.productList[i].activeSelf == true)
                        {
                            GameObject go = PreSceneManager.instance.productList[i];
                            var szProductBehaviour = go.GetComponent<PresetProductBehaviour>();
                            if (szProductBehaviour == null)
                            {
                                continue;
                            }
                            if (szProductBehaviour.id == null)
                            {
                                continue;
                            }
                            if (szProductBehaviour.id.Trim().Equals(""))
                            {
                                continue;
                            }
                            productIds.Add(szProductBehaviour.id.Trim());
                        }
                    }

                }
            }


            // 总数估算
            if (productIds.Count == 0)
            {
                return "";
            }
            else if (productIds.Count == 1)
            {
                return productIds[0];
            }
            else
            {
                var szNum = productIds.Count;
                string StringCollect = productIds[0];
                for (int i = 1; i < szNum; i++)
                {
                    StringCollect += ("," + productIds[i]);
                }
                return StringCollect;
            }
        }
    }
}
