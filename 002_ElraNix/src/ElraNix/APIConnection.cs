/*
 * Wraps the app's server calls as Unity coroutines built on BestHTTP. Each method builds a POST
 * request with form fields, mostly the logged-in user's id and token from LoginUI.userData. It
 * sends the request, waits on it through StartCoroutine, and parses the text body with LitJson.
 * Replies are first read as PreUIData or ReceiveData to check the string code; only on a matching
 * code is the body parsed again into a specific result type that updates
 * HouseDesignManager.instance, a passed-in object or the UI. Some coroutines chain others: saving
 * a design fetches it back, the first saved effect image becomes the cover, and a confirmed order
 * check starts the order, while Awake publishes the component through the static instance field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using BestHTTP;
using System.IO;

using ElraNix.DataNotConfuser;
namespace ElraNix
{
    /// <summary>
    /// Methods that return IEnumerator do nothing until they are run through StartCoroutine on a
    /// live MonoBehaviour. The void wrappers here start them on this component, so those runs stop
    /// if this object is destroyed or its GameObject is deactivated.
    /// </summary>
    public class APIConnection : MonoBehaviour
    {

        /// <summary>
        /// Assigned in Awake to whichever instance woke last, and null before any Awake has run.
        /// Code that reaches these calls through the static field needs this component to exist in
        /// the scene first.
        /// </summary>
        public static APIConnection instance;
        private HTTPRequest request;
        public string error;
        /// <summary>
        /// Shown while AddEffectImage and AddVRImage upload, fed fractions by OnUploadProgress and
        /// hidden when the request ends. It must be assigned in the inspector before either of
        /// those coroutines runs.
        /// </summary>
        public GalbevelProgressIndicator m_GalbevelProgressIndicator;
        private float load_progress;
        /// <summary>
        /// Deactivated when an order reply carries code 1003, just before the mall page is opened.
        /// </summary>
        public GameObject m_CartUI;
        public void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// Posts every field of the design as form data. If the reply code parses to 0, it logs the
        /// returned id and QR image url, then waits for loadDesignContentFromServerThread with only
        /// that id, so the fetch that follows fills no DesignData or HouseDesignContent.
        /// </summary>
        public IEnumerator sendDesignContentToServerThread(DesignData _design)
        {
            // The form key housdedesigncontentid is spelled the same as the DesignData member and
            // goes to the server as written. The modelid key is filled from productid.
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.getSendHouseDesignUrl()),HTTPMethods.Post);
            request.AddField("housdedesigncontentid", _design.housdedesigncontentid);
            request.AddField("userdefinename", _design.userdefinename);
            request.AddField("housename", _design.housename);
            request.AddField("modelid", _design.productid);
            request.AddField("style", _design.style);
            request.AddField("pictures", _design.pictures);
            request.AddField("vrpictures", _design.vrpictures);
            request.AddField("description", _design.description);
            request.AddField("housedesigncontent", _design.housedesigncontent);
            request.AddField("userid", _design.userid);

            Debuger.Log("userid:"+_design.userid);
            request.Send();
            // Yielding on the coroutine started from the request resumes this method only after
            // BestHTTP has finished, failed or timed out. Response is null when no reply arrived.
            yield return StartCoroutine(request);
            
            
            string result = request.Response != null ? request.Response.DataAsText : null;


            Debuger.Log("sendDesignContentToServerThread finished! Download Data: ");
            Debuger.Log(result);
            // A null result, such as after a connection failure, ends the coroutine quietly with
            // only the log lines above.
            if (result == null)
            {
                yield break;
            }

            // ReceiveData is parsed only to read code. When the code matches, the untrimmed body
            // is parsed a second time into the full result type.
            ReceiveData rdata = JsonMapper.ToObject<ReceiveData>(result.Trim());

            // code arrives as a string and must hold an integer for int.Parse. This endpoint takes
            // 0 as the go-ahead, unlike the four-digit string codes compared in the other methods.
            if (int.Parse(rdata.code) == 0)
            {
                SendDesignContentDataResult rdata2 = JsonMapper.ToObject<SendDesignContentDataResult>(result);
                Debuger.Log("Design Content id is " + rdata2.data.housdedesigncontentid);
                Debuger.Log("Design Content qrcode url is " + rdata2.data.imageurl);
                // The caller's coroutine ends only after this follow-up fetch has also finished.
                yield return StartCoroutine(loadDesignContentFromServerThread(rdata2.data.housdedesigncontentid));
            }
            yield return null;
        }

        /// <summary>
        /// Fetches a saved design by id for HouseDesignManager.instance.userid. With a DesignData,
        /// it copies the returned record into that object. With both objects, it also parses the
        /// nested housedesigncontent JSON string into the HouseDesignContent. With only the id, it
        /// makes the request and logs but changes nothing.
        /// </summary>
        public IEnumerator loadDesignContentFromServerThread(string _designcontentid, DesignData _designdata = null, HouseDesignContent _designcontent = null)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.getFetchHouseDesignUrl()), HTTPMethods.Post);
            request.AddField("housdedesigncontentid", _designcontentid);
            // Reads HouseDesignManager.instance, so that manager must exist before this coroutine
            // runs.
            request.AddField("userid", HouseDesignManager.instance.userid);
            request.Send();
            Debuger.Log("StartCoroutine(request)");
            yield return StartCoroutine(request);



            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("loadDesignContentFromServerThread finished! Download Data: ");
            Debuger.Log(result);
            if (result == null)
            {
                yield break;
            }

            ReceiveData rdata = JsonMapper.ToObject<ReceiveData>(result.Trim());
            Debuger.Log(("deserilize correct!"));

            if (int.Parse(rdata.code) == 0)
            {
                if (_designdata != null)
                {
                    // The whole body is parsed again as FetchDesignContentDataResult, and its data
                    // is handed to setDesignData on the caller's object.
                    _designdata.setDesignData(JsonMapper.ToObject<FetchDesignContentDataResult>(result).data);
                }
                // The content is parsed from the DesignData filled just above. A content object
                // passed without a DesignData is therefore left untouched.
                if (_designcontent != null && _designdata != null)
                {
                    string s;
                   // The verbatim pattern is the two characters backslash and double quote. Each
                   // such pair becomes a bare double quote so the stored text parses as JSON; for
                   // example the stored text {\"a\":1} becomes {"a":1}.
                   s= _designdata.housedesigncontent.Replace(@"\""", "\"");
                    Debuger.Log("s: "+s);
                    _designcontent.setHouseDesignContent(JsonMapper.ToObject<HouseDesignContent>(s));
                    Debuger.Log("Design Content: " + _designcontent.housemessage.name);
                    Debuger.Log("Design Content: " + _designcontent.housemessage.outline);
                    // Keeps the requested id when the fetched record arrived without one, so the
                    // DesignData ends up carrying the id that was asked for.
                    if (_designdata.housdedesigncontentid == null)
                    {
                        _designdata.housdedesigncontentid = _designcontentid;
                    }
                }
            }
        }

        /// <summary>
        /// BestHTTP completion callback. On a successful finished response, it decodes the body
        /// bytes into the Texture2D held in the request Tag with LoadImage, which also resizes the
        /// texture to the image. Every other state is only logged with its status, message or
        /// exception.
        /// </summary>
        private void ScrollerDataDownloaded(HTTPRequest req, HTTPResponse resp)
        {
            switch (req.State)
            {
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        // The as-cast yields null when Tag is not a Texture2D, so whoever builds
                        // the request must set Tag to the target texture.
                        Texture2D curImage = req.Tag as Texture2D;
                        curImage.LoadImage(resp.Data);
                    }
                    else
                    {
                        Debuger.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                                resp.StatusCode,
                                                                resp.Message,
                                                                resp.DataAsText));
                    }
                    break;

                case HTTPRequestStates.Error:
                    Debuger.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    break;

                case HTTPRequestStates.Aborted:
                    Debuger.LogWarning("Request Aborted!");
                    break;

                case HTTPRequestStates.ConnectionTimedOut:
                    Debuger.LogError("Connection Timed Out!");
                    break;

                case HTTPRequestStates.TimedOut:
                    Debuger.LogError("Processing the request Timed Out!");
                    break;
            }
        }

        #region 设置收藏
        /// <summary>
        /// Fire-and-forget wrapper that starts the toggle on this component with the logged-in
        /// user's id and token. LoginUI.userData and its data must already be set.
        /// </summary>
        public void changeFavorState(int _type,string _id,bool _isFavor)
        {
            StartCoroutine(changeFavorStateThread(new ChangeFavorStateData(LoginUI.userData.data.user_id, _type, _id, LoginUI.userData.data.token,_isFavor)));
        }

        /// <summary>
        /// Holds the fields of one favourite toggle. isFavor only picks the add or delete endpoint
        /// and is not itself sent in the form.
        /// </summary>
        public class ChangeFavorStateData
        {
            public string user_id;
            public int type;
            public string id;
            public string token;
            public bool isFavor;
            public ChangeFavorStateData(string _user,int _type, string _id,string _token,bool _isFavor)
            {
                this.user_id = _user;
                this.type = _type;
                this.id = _id;
                this.token = _token;
                this.isFavor = _isFavor;
            }
        }

        /// <summary>
        /// Changes the favourite state of each id in turn, waiting for each request before starting
        /// the next. It passes false so no snackbar appears per item; an empty list sends nothing.
        /// </summary>
        public IEnumerator changeFavorStateThreads(int _type, List<string> _ids, bool _isFavor)
        {
            int count = _ids.Count;
            for (int i = 0; i < count; i++)
            {
               Debuger.Log("Remove Favor Product Id : " + _ids[i]);
                yield return StartCoroutine(changeFavorStateThread(new ChangeFavorStateData(LoginUI.userData.data.user_id, _type, _ids[i], LoginUI.userData.data.token, _isFavor),false));
            }
            yield return null;
        }


        /// <summary>
        /// Overload that fills the user fields from LoginUI.userData and waits for the main
        /// overload with the snackbar enabled.
        /// </summary>
        public IEnumerator changeFavorStateThread(int _type, string _id, bool _isFavor)
        {
            
            yield return StartCoroutine(changeFavorStateThread(new ChangeFavorStateData(LoginUI.userData.data.user_id, _type, _id, LoginUI.userData.data.token, _isFavor)));
        }
        /// <summary>
        /// Posts one add or remove request; only the endpoint depends on isFavor, while the form is
        /// the same for both. When _isDisplayResult is true, a snackbar reports success for code
        /// 1001 and failure for any other code, with the wording chosen by isFavor.
        /// </summary>
        public IEnumerator changeFavorStateThread(ChangeFavorStateData _data,bool _isDisplayResult = true)
        {
            string url = string.Empty;
            if (_data.isFavor)
            {
                url = UrlManager.GetAddFavorUrl();
            }
            else
            {
                url = UrlManager.GetDeleteFavorUrl();
            }
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", _data.user_id);
            request.AddField("type",_data.type.ToString());
            request.AddField("id",_data.id);
            request.AddField("token", _data.token);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("FavorState resutl =》" + result);
            Debuger.Log("change state to : " + _data.isFavor.ToString());
            if (result != null)
            {
                // A parse error, or a reply without code making Equals throw on null, is caught
                // and logged here. The caller is not told of the failure.
                try
                {
                    
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                        string ss="收藏成功";
                        if (_data.isFavor == false)
                        {
                            ss = "取消收藏成功";
                        }
                        if (_isDisplayResult)
                        {
                            // The success message stays for 0.5 seconds and the failure message
                            // for 1 second.
                            MaterialUI.SnackbarManager.Show(ss, 0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                            { Debuger.Log("Action clicked"); });
                        }
                    }
                    else
                    {
                        string ss = "收藏失败";
                        if (_data.isFavor == false)
                        {
                            ss = "取消收藏失败";
                        }
                        if (_isDisplayResult)
                        {
                            MaterialUI.SnackbarManager.Show(ss, 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                            { Debuger.Log("Action clicked"); });
                        }
                    
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion

        #region 删除个人预设
        /// <summary>
        /// Deletes the presets listed in _list, which is sent unchanged as house_ids, so the caller
        /// must format the id list. Only code 1001 gives visible feedback; other codes and null
        /// replies leave just the log lines.
        /// </summary>
        public IEnumerator RemovePersonVirtual(string _list)
        {
            string url = UrlManager.GetRemovePersonVirtualUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
           request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_ids", _list);
          
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("URL:" + UrlManager.GetRemovePersonVirtualUrl());
            Debuger.Log("RemovePersonVirtual resutl =》" + result);
            Debuger.Log("house_ids =》" + _list);
            Debuger.Log("url =》" + url);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                        string ss = "删除成功";

                        MaterialUI.SnackbarManager.Show(ss, 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                        { Debuger.Log("Action clicked"); });

                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion

        #region 删除我的设计
        /// <summary>
        /// Same request shape as RemovePersonVirtual against the remove-work url. Here any code
        /// other than 1001 calls StaticFunction.ReLogIn with the message that the account was
        /// signed in elsewhere.
        /// </summary>
        public IEnumerator RemoveWorkFromWorkList(string _list)
        {
            string url = UrlManager.GetRemoveWorkUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_ids", _list);

            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("RemoveWorkFromWorkList resutl =》" + result);
            Debuger.Log("house_ids =》" + _list);
            Debuger.Log("url =》" + url);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                        string ss = "移除设计成功";

                        MaterialUI.SnackbarManager.Show(ss, 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                        { Debuger.Log("Action clicked"); });

                    }
                    else
                    {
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
        #endregion

        #region 删除家
        /// <summary>
        /// Deletes one uploaded house by id. Code 1001 shows a success snackbar, and any other
        /// parsed code sends the user back to log in.
        /// </summary>
        public IEnumerator RemoveHouseFromUploadList(string _remove_house_id)
        {
            string url = UrlManager.GetDelUserUploadContent();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_id", _remove_house_id);

            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("Remove upload house id  resutl =》" + result);
            Debuger.Log("remove upload house id  =》" + _remove_house_id);
            Debuger.Log("url =》" + url);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                        string ss = "删除成功！";

                        MaterialUI.SnackbarManager.Show(ss, 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                        { Debuger.Log("Action clicked"); });

                    }
                    else
                    {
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
        #endregion
        #region 创建一个空房子
        /// <summary>
        /// Asks the server for a house id, sending the manager's current house_id. On code 1001, it
        /// stores the returned id through setHouseId and sets mType to 5. The manager changes only
        /// when the reply is handled, so callers must yield on this coroutine before reading
        /// house_id.
        /// </summary>
        public IEnumerator GetEmptyHouseId(HouseDesignManager _houseDesignManager)
        {
            string url = UrlManager.GetCreateEmptyHouseUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_id", _houseDesignManager.house_id);
           
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("GetEmptyHouseId result =》" + result);
            Debuger.Log("url =》" + url);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                       
                        // The body is parsed a second time as CreateEmptyHouseData to reach
                        // data.house_id.
                        CreateEmptyHouseData _data =JsonMapper.ToObject<CreateEmptyHouseData>(result);
                        _houseDesignManager.setHouseId(_data.data.house_id);
                        _houseDesignManager.mType = 5;
                        
                        
                        
                    }
                    else
                    {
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
        /// <summary>
        /// Posts the house id to the change-to-virtual endpoint. Code 1001 leaves local state as it
        /// is, while any other code prompts a new login and logs an error about the save.
        /// </summary>
        public IEnumerator ChangeDesignToVirtual(string _house_id)
        {
            string url = UrlManager.GetChangeDesignToVirtualUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_id", _house_id);
           
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("ChangeDesignToVirtual result =》" + result);
            Debuger.Log("url =》" + url);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                       
                        
                    }
                    else
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                        Debuger.LogError("保存的过程中遇到问题！！！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion
        #region 添加平面图
        /// <summary>
        /// Uploads the texture as a PNG under img_effect for HouseDesignManager.instance.house_id
        /// while the progress indicator is shown. On code 1001, it maps _url to the returned id in
        /// m_EffectImage_Dict, passes the id to the share QR UI and shows a snackbar. Code 1009
        /// prompts a new login, and other codes change nothing.
        /// </summary>
        public IEnumerator AddEffectImage(Texture2D _texture,string _url)
        {

            string url = UrlManager.GetAddEffectImageUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_id", HouseDesignManager.instance.house_id);
            // EncodeToPNG needs a readable texture and runs synchronously on the main thread
            // before the request is sent.
            request.AddBinaryData("img_effect", _texture.EncodeToPNG(), "image.png");
            // Upload progress callbacks arrive while the request runs and are passed to the
            // indicator through OnUploadProgress.
            request.OnUploadProgress = OnUploadProgress;
            request.Send();
            // The indicator is hidden as soon as the request ends and before the reply is
            // examined, so it closes even when parsing fails.
            m_GalbevelProgressIndicator.ShowProgress();
            yield return StartCoroutine(request);
            m_GalbevelProgressIndicator.HideProgress();
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("url =》" + url);
            Debuger.Log("AddEffectImage result =》" + result);
            string save_img_id = null;
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {

                        SaveImageData _data = JsonMapper.ToObject<SaveImageData>(result);
                        Debuger.Log("Return url is : " + UrlManager.GetImageUrl(_data.data.effect_img_big));
                        // Dictionary.Add throws ArgumentException when _url is already a key. The
                        // catch below logs it, and save_img_id, the QR data and the snackbar are
                        // all skipped, so no cover is set either.
                        HouseDesignManager.instance.m_EffectImage_Dict.Add(_url, _data.data.id);
                        save_img_id = _data.data.id;
                        SaveImagePanelManager.instance.m_ShareQRCodeUI.SetData("effect", _data.data.id);
                        MaterialUI.SnackbarManager.Show("图片保存成功！", 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                        { Debuger.Log("Action clicked"); });

                    }
                    else if(predata.code.Equals("1009"))
                    {
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            // Only the first image saved into an empty dictionary becomes the cover. For example,
            // a first save leaves Count at 1 and sets the cover; a second leaves Count at 2 and
            // does not. The null check keeps a failed upload from matching when one entry already
            // existed.
            if (HouseDesignManager.instance.m_EffectImage_Dict.Count==1&&save_img_id!=null)
            {

                // Waiting here means the caller's coroutine also covers the cover request.
                yield return StartCoroutine(SetCoverImage(save_img_id));
            }
            yield return null;
        }

       /// <summary>
       /// Turns byte counts into a 0 to 1 fraction for the indicator; for example, 512 of 2048
       /// bytes gives 0.25. The float casts keep the integer division from truncating to 0.
       /// </summary>
       void OnUploadProgress(HTTPRequest request, long uploaded, long length)
        {
            float progress = (float)uploaded / (float)length;
           
            m_GalbevelProgressIndicator.SetProgress(progress);
            Debuger.Log("Uploaded: " + progress.ToString());
        }
        #endregion
        #region 添加VR图
        /// <summary>
        /// Uploads two PNGs in one request: the first texture as img_panorama and the second as
        /// img_panorama_soure. On code 1001, it maps _effect_url to the returned id in
        /// m_VRImage_Dict, passes the id to the share QR UI and shows a snackbar. Other codes only
        /// log an error.
        /// </summary>
        public IEnumerator AddVRImage(Texture2D _effect_texture,string _effect_url,Texture2D _vr_texture,string _vr_url)
        {
            string url = UrlManager.GetAddVRImageUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("house_id", HouseDesignManager.instance.house_id);
            request.AddBinaryData("img_panorama", _effect_texture.EncodeToPNG(), "image1.png");
            request.AddBinaryData("img_panorama_soure", _vr_texture.EncodeToPNG(), "image2.png");
            request.OnUploadProgress = OnUploadProgress;
            request.Send();
            m_GalbevelProgressIndicator.ShowProgress();
            yield return StartCoroutine(request);
            
            m_GalbevelProgressIndicator.HideProgress();
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("GetAddVRImageUrl result =》" + result);
            Debuger.Log("url =》" + url);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {

                        SavePanoramImageData _data = JsonMapper.ToObject<SavePanoramImageData>(result);
                        Debuger.Log("Return url is : " + UrlManager.GetImageUrl(_data.data.panorama_img));
                       // A repeated _effect_url makes Add throw. The catch logs it, and the QR
                       // data and snackbar are skipped.
                       HouseDesignManager.instance.m_VRImage_Dict.Add(_effect_url, _data.data.id);
                       SaveImagePanelManager.instance.m_ShareQRCodeUI.SetData("panorama",_data.data.id);

                        MaterialUI.SnackbarManager.Show("全景图保存成功！", 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                       { Debuger.Log("Action clicked"); });
                    }
                    else
                    {
                        Debuger.LogError("保存全景图错误！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion
        #region 设置封面图
        /// <summary>
        /// Sets the cover of the given house to an effect image. Codes 1000 and 1002 pass silently,
        /// 1001 shows a snackbar, and any other parsed code prompts a new login.
        /// </summary>
        public IEnumerator SetCoverImage(string _effect_id, string _house_id)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetSetupCoverImageUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("effect_id", _effect_id);
            request.AddField("house_id", _house_id);
            request.Send();
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("SetCoverImage resutl =》" + result);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {
                        // The inner try keeps a snackbar exception inside this branch, where it is
                        // logged on its own.
                        try
                        {
                            #region 提示
                            MaterialUI.SnackbarManager.Show("设置封面成功！", 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                            { Debuger.Log("Action clicked"); });
                            Debuger.Log("设置封面成功！");
                            #endregion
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
        /// <summary>
        /// Same request as the two-argument overload, but for HouseDesignManager.instance.house_id.
        /// AddEffectImage calls this overload. It never prompts a new login: every code other than
        /// 1001 leaves only the logged result.
        /// </summary>
        public IEnumerator SetCoverImage(string _effect_id)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetSetupCoverImageUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("effect_id", _effect_id);
            request.AddField("house_id", HouseDesignManager.instance.house_id);
            
            request.Send();
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("SetCoverImage resutl =》" + result);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {
                        try
                        {
                            #region 提示
                            MaterialUI.SnackbarManager.Show("设置封面成功！", 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                            { Debuger.Log("Action clicked"); });
                            Debuger.Log("设置封面成功！");
                            #endregion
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
        #endregion

        #region 加载风格信息
        /// <summary>
        /// Fetches the style list. On code 1001 with non-null data, it builds style buttons on
        /// _save from that list and the manager's selected style list, then sets m_IsStyleLoaded.
        /// Code 1009 prompts a new login; every other outcome leaves the flag as it was.
        /// </summary>
        public IEnumerator LoadHouseType(DesignSave _save)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetHouseStyleUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("MutipleLabel resutl =》" + result);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {
                        try
                        {
                           
                                // The body is parsed again as HouseStyleListData. A failure here
                                // is logged by the inner catch, and m_IsStyleLoaded stays
                                // unchanged.
                                HouseStyleListData data = JsonMapper.ToObject<HouseStyleListData>(result);
                                if (data.data != null)
                                {
                                    _save.DynamicLoadStyleBtn(data.data,HouseDesignManager.instance.GetHouseSelectedStyleList());
                                    _save.m_IsStyleLoaded = true;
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
                    else if(predata.code.Equals("1009"))
                    {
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
        #endregion
        #region 保存的一键预约
        /// <summary>
        /// Checks whether an order can be placed. Only code 1001 sets isconfirm, which then starts
        /// OneKeyOrder and waits for it; any code other than 1000 and 1001 prompts a new login.
        /// </summary>
        public IEnumerator OneKeyConfirm()
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetCheckOrderUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("OneKeyConfirm resutl =》" + result);
            Debuger.Log("OneKeyConfirm Url: "+UrlManager.GetCheckOrderUrl());
            // isconfirm stays false on a null reply or a parse error, so the order step runs only
            // after a 1001 answer.
            bool isconfirm = false;
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {

                        isconfirm = true;

                    }
                    else
                    {
                       StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            if (isconfirm )
            {
                
               yield return StartCoroutine(OneKeyOrder());
            }
            yield return null;
        }

        /// <summary>
        /// Places an order whose order_data is built by DesignJson.GenerateOneKeyOrderString,
        /// sending the stored user name and password rather than the token. Code 1002 prompts a new
        /// login. Code 1003 reads url_code, hides the cart UI and opens the mall page in the system
        /// browser with Application.OpenURL.
        /// </summary>
        public IEnumerator OneKeyOrder()
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetOrderUrl()), HTTPMethods.Post);
            request.AddField("user_name", LoginUI.userData.data.user_name);
            request.AddField("password", LoginUI.userData.data.password);
            request.AddField("order_data", DesignJson.GenerateOneKeyOrderString());
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("OneKeyOrder resutl =》" + result);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {

                       

                    }
                    else if (predata.code.Equals("1002"))
                    {

                         StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                       
                    }
                    else if(predata.code.Equals("1003"))
                    {
                        // The 1003 body carries url_code, and UrlManager.GetGoToMallUrl builds the
                        // address to open from it.
                        OrderUsernamePassword pass = JsonMapper.ToObject<OrderUsernamePassword>(result);

                         m_CartUI.SetActive(false);
                          Application.OpenURL(UrlManager.GetGoToMallUrl(pass.data.url_code));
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
        /// Starts BuySingleProductThread on this component without waiting for it.
        /// </summary>
        public void BuySingleProduct(string _product_id)
        {
            StartCoroutine(BuySingleProductThread(_product_id));
        }
        /// <summary>
        /// Same request and code handling as OneKeyOrder, except that order_data describes one
        /// product with quantity 1.
        /// </summary>
        public IEnumerator BuySingleProductThread(string _product_id)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetOrderUrl()), HTTPMethods.Post);
           request.AddField("user_name", LoginUI.userData.data.user_name);
            request.AddField("password", LoginUI.userData.data.password);
            request.AddField("order_data", DesignJson.GenerateOneProductOrderString(_product_id, 1));
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("UrlManager.GetOrderUrl():" + UrlManager.GetOrderUrl());
            Debuger.Log("BuySingleProductThread resutl =》" + result);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {

                       

                    }
                    else if (predata.code.Equals("1002"))
                    {

                         StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                       
                    }
                    else if (predata.code.Equals("1003"))
                    {

                        OrderUsernamePassword pass = JsonMapper.ToObject<OrderUsernamePassword>(result);

                         m_CartUI.SetActive(false);
                        
                        Application.OpenURL(UrlManager.GetGoToMallUrl(pass.data.url_code));

                        
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion
        #region 加载产品详细信息
        /// <summary>
        /// Loads details for _basedata.goods_id. On code 1001 with a non-empty list, the first
        /// entry writes into _basedata through getProductBaseData, so the caller reads the results
        /// from the object it passed once the coroutine ends. Other codes change nothing.
        /// </summary>
        public IEnumerator loadProductDetailsDataThread(ProductBaseData _basedata)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetProductDetailsUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("goods_id", _basedata.goods_id);


            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {

                    }
                    else if (predata.code.Equals("1001"))
                    {

                        ProductDetailsData2 product = JsonMapper.ToObject<ProductDetailsData2>(result);
                        if (product.data != null && product.data.Count != 0)
                        {
                            Debuger.Log("这里可能需要重新对一下！ 如果商品信息错误的话！");
                            product.data[0].getProductBaseData(_basedata);
                        }

                    }
                    else if (predata.code.Equals("1002"))
                    {
                    }
                    else if (predata.code.Equals("1003"))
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
        #endregion
        #region 删除效果图
        /// <summary>
        /// Reports the outcome through _preUIData.code. The code is set to 1000 before the request
        /// and replaced by the server's code once a reply parses. After a timeout or a parse error,
        /// the caller therefore reads 1000.
        /// </summary>
        public IEnumerator RemoveEffectImageThread(string _effect_id, PreUIData _preUIData)
        {
            if(_preUIData!=null)
            {
                _preUIData.code = "1000";
            }
            else
            {
                 _preUIData = new PreUIData();
                _preUIData.code = "1000";
            }

            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetRemoveEffectImageUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("effect_id", _effect_id);

            Debuger.Log("URL" + UrlManager.GetRemoveEffectImageUrl());


            request.Send();
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("RemoveEffectImageThread resutl =》" + result);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    // Only the code is copied back; the rest of the reply is dropped.
                    _preUIData.code = predata.code;
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion

        #region 保存图片到本地
        /// <summary>
        /// Starts the download without waiting. The outcome is reported only by a snackbar.
        /// </summary>
        public void SaveImageToDisk(string _image_url, string _save_path)
        {
            StartCoroutine(SaveImageThread(_image_url, _save_path));
        }
        /// <summary>
        /// Downloads _image_url and writes its bytes to _save_path with File.WriteAllBytes, which
        /// replaces any existing file, while a progress dialog stays open. Only a finished,
        /// successful response whose write succeeds counts as saved. Errors, timeouts, aborts and
        /// write exceptions all end in the failure snackbar.
        /// </summary>
        IEnumerator SaveImageThread(string _image_url, string _save_path)
        {
            // This first yield puts all the work, including opening the dialog, off to the next
            // frame.
            yield return null;
            bool isSave = false;
            var request = new BestHTTP.HTTPRequest(new System.Uri(_image_url));
            // With DisableCache false, BestHTTP's cache stays in use for this request.
            request.DisableCache = false;
            var dialog = MaterialUI.DialogManager.ShowProgressLinear("正在下载图片", "运行中", MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.HOURGLASS_EMPTY), false);
            request.Send();
            yield return StartCoroutine(request);
            var response = request.Response;
            switch (request.State)
            {
                case BestHTTP.HTTPRequestStates.Finished:
                    {
                        if (response.IsSuccess)
                        {
                            try
                            {
                                File.WriteAllBytes(_save_path, response.Data);
                                isSave = true;
                            }
                            catch (Exception e)
                            {
                                Debuger.Log(e.ToString());
                            }
                        }
                    }
                    break;
                case BestHTTP.HTTPRequestStates.Error:
                    Debuger.LogError("Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
                    break;
                case BestHTTP.HTTPRequestStates.Aborted:
                    break;
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    break;
                case BestHTTP.HTTPRequestStates.TimedOut:
                    break;
            }
            // Every request state falls through to here, so the dialog is hidden on all paths
            // before the result message appears.
            dialog.Hide();

            if (isSave)
            {
                MaterialUI.SnackbarManager.Show("保存图片成功！", 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                { Debuger.Log("Action clicked"); });
            }
            else
            {
                MaterialUI.SnackbarManager.Show("保存图片失败！", 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                { Debuger.Log("Action clicked"); });
            }
            yield return null;
        }

        #endregion
        #region 改变订单状态
        /// <summary>
        /// Checks one order and copies status, code and message from a 1001 reply into
        /// _payOrderResult. Any other code sets status to "1010" and empties code and message. A
        /// null reply or a parse error leaves the object as it was. _payOrderResult.data must
        /// already be non-null, or the assignment throws into the catch.
        /// </summary>
        public IEnumerator CheckOrderStatusThread(string _order_number, PayOrderResult _payOrderResult)
        {
            string url = UrlManager.GetCheckOrderStatusUrl();
            HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("order_number", _order_number);

            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("Order: "+_order_number+"CheckOrderStatusThread resutl =》" + result);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))
                    {
                        PayOrderResult _payData = JsonMapper.ToObject<PayOrderResult>(result);
                        _payOrderResult.data.status = _payData.data.status;
                        _payOrderResult.code = _payData.code;
                        _payOrderResult.message = _payData.message;

                       
                    }
                    else
                    {
                        // "1010" is written here on the client, not read from the reply.
                        _payOrderResult.data.status = "1010";
                        _payOrderResult.code = string.Empty;
                        _payOrderResult.message = string.Empty;
                    }
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
        #endregion
        #region 重新登录 
        /// <summary>
        /// Starts ReLoginThread without waiting. Only the user name is logged.
        /// </summary>
        public void ReLogin(string _user_name, string _password)
        {
            Debuger.Log("user_name: " + _user_name);
            
            StartCoroutine(ReLoginThread(_user_name, _password));
        }
        /// <summary>
        /// Logs in with the given name and password. On code 1001, it creates LoginUI.userData when
        /// absent; otherwise it updates code, message, user name, token and password in place,
        /// keeping fields such as user_id from the earlier login. Any other parsed code calls
        /// StaticFunction.ReLogIn again.
        /// </summary>
        public IEnumerator ReLoginThread(string _user_name, string _password)
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetLoginUrl()), HTTPMethods.Post);
            request.AddField("user_name", _user_name);
            request.AddField("password", _password);


            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("Login Url: " + UrlManager.GetLoginUrl());
            Debuger.Log("result=>" + result);
            Debuger.Log("user_name==>" + _user_name);
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1001"))

                    {
                        Debuger.Log("登录成功");
                        if (LoginUI.userData == null)
                        {
                            // With no earlier login data, the whole parsed reply becomes userData.
                            LoginUI.userData = JsonMapper.ToObject<LoginData>(result);
                        }
                        else
                        {
                            LoginData _temp_LoginData = JsonMapper.ToObject<LoginData>(result);
                            LoginUI.userData.code = _temp_LoginData.code;
                            LoginUI.userData.message = _temp_LoginData.message;
                            LoginUI.userData.data.user_name = _temp_LoginData.data.user_name;
                            LoginUI.userData.data.token = _temp_LoginData.data.token;
                            // The stored password is the one passed in, not one from the reply.
                            // OneKeyOrder and BuySingleProductThread send this field later.
                            LoginUI.userData.data.password = _password;
                        }
                        MaterialUI.SnackbarManager.Show("重新登录成功", 0.5f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, delegate()
                        { Debuger.Log("Action clicked"); });

                    }
                    else
                    {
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
        #endregion

        /// <summary>
        /// Sends the current version number and a digit field chosen from StaticFunction.GetWinBit.
        /// Code 1002 loads the UpdateBG UI under the main canvas, and every other code does
        /// nothing.
        /// </summary>
        public IEnumerator CheckUpdateVersion()
        {
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetVersionUpdateUrl()), HTTPMethods.Post);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("version_number", UpdateVersionUI.m_CurVerNum);
            // digit stays "1" unless GetWinBit returns 64; for example, 32 keeps "1" and 64 gives
            // "2".
            string digit = "1";
            if(StaticFunction.GetWinBit()==64)
            {
                digit = "2";
            }
            request.AddField("digit", digit);
            Debuger.Log("URL: "+UrlManager.GetVersionUpdateUrl());
            request.Send();
            yield return StartCoroutine(request);
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("resutl =》" + result);
            if (result != null)
            {
                try
                {

                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if(predata.code.Equals("1002"))
                    {

                       // Needs UIManager.instance and its m_pMainCanvas to be set, since the
                       // update UI is parented under that canvas transform.
                       PelteVio.GalbevelUIManager.Instance.LoadUI("UpdateBG",UIManager.instance.m_pMainCanvas.transform);
                   

                    }


                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }


    }
}
