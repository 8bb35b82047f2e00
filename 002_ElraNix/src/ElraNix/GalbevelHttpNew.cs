using System;
using UnityEngine;
using BestHTTP;
using LitJson;
using MaterialUI;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 路径图数据: the flags of the edited path map.
    /// </summary>
    public class PathMapData
    {
        //地面是否为障碍
        public bool land_obstacle;
        //是否沿路径旋转
        public bool patherRotation;
    }

    /// <summary>
    /// Keeps the path map being edited and uploads it. One shared instance (GetInstance).
    /// </summary>
    public class GalbevelHttpNew
    {
        private static GalbevelHttpNew s_Instance;

        /// <summary>
        /// 当前的路径图数据
        /// </summary>
        public static PathMapData pathMapData = new PathMapData();

        /// <summary>
        /// Set when the stored path map is taken back into the editor (CleanPlantMenuUI opens).
        /// </summary>
        public static bool PathMapDataRetrieve = false;

        public static GalbevelHttpNew GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new GalbevelHttpNew();
            }
            return s_Instance;
        }

        /// <summary>
        /// Posts the path map as JSON in the field "path_map" (with user_id and token when logged
        /// in); the answer's code 1001 means saved. The user sees a snackbar either way.
        /// </summary>
        public void UploadPathMap(PathMapData _data)
        {
            if (_data == null)
            {
                Debuger.LogError("UploadPathMap: data is null!");
                return;
            }
            string _json = JsonMapper.ToJson(_data);
            Debuger.Log("UploadPathMap: " + _json);
            HTTPRequest request = new HTTPRequest(new Uri(UrlManager.GetUploadPathMapUrl()), HTTPMethods.Post, OnUploadPathMapFinished);
            if (LoginUI.userData != null && LoginUI.userData.data != null)
            {
                request.AddField("user_id", LoginUI.userData.data.user_id);
                request.AddField("token", LoginUI.userData.data.token);
            }
            request.AddField("path_map", _json);
            request.Send();
        }

        private void OnUploadPathMapFinished(HTTPRequest _request, HTTPResponse _response)
        {
            string result = _response != null ? _response.DataAsText : null;
            Debuger.Log("UploadPathMap resutl =》" + result);
            bool _saved = false;
            if (_request.State == HTTPRequestStates.Finished && _response.IsSuccess && result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    _saved = predata.code != null && predata.code.Equals("1001");
                }
                catch (Exception e)
                {
                    Debuger.Log(e.ToString());
                }
            }
            SnackbarManager.Show(_saved ? "路径保存成功" : "路径保存失败！", 1f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
            {
                Debuger.Log("Action clicked");
            });
        }
    }
}
