using System;
using System.IO;
using UnityEngine;
using BestHTTP;
using MaterialUI;

namespace ElraNix
{
    /// <summary>
    /// 保存图片到本地: downloads a picture and keeps it as a PNG file in the SavedImages folder
    /// under Application.persistentDataPath.
    /// </summary>
    public static class SaveFile
    {
        private static string SaveFolder
        {
            get { return Application.persistentDataPath + "/SavedImages"; }
        }

        /// <summary>
        /// Downloads _url (http or file) and writes it as SaveFolder/_fileName with a ".png"
        /// extension, overwriting a file of that name; a picture in another format (JPG) is
        /// converted to PNG. The user gets a snackbar with the path, or one saying it failed.
        /// </summary>
        public static void SavePngFile(string _fileName, string _url)
        {
            if (string.IsNullOrEmpty(_url))
            {
                Debuger.LogError("SavePngFile: url is null!");
                ShowNotice("图片保存失败！");
                return;
            }
            if (string.IsNullOrEmpty(_fileName))
            {
                _fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            }
            string _path = SaveFolder + "/" + Path.ChangeExtension(_fileName, ".png");
            Debuger.Log("SavePngFile: " + _url + " => " + _path);

            HTTPRequest request = new HTTPRequest(new Uri(_url), (_request, _response) =>
            {
                if (_request.State != HTTPRequestStates.Finished || _response == null || !_response.IsSuccess || _response.Data == null)
                {
                    Debuger.LogError("SavePngFile: download failed, " + _url);
                    ShowNotice("图片保存失败！");
                    return;
                }
                try
                {
                    byte[] _png = ToPng(_response.Data);
                    if (_png == null)
                    {
                        Debuger.LogError("SavePngFile: not an image, " + _url);
                        ShowNotice("图片保存失败！");
                        return;
                    }
                    Directory.CreateDirectory(SaveFolder);
                    File.WriteAllBytes(_path, _png);
                    ShowNotice("图片已保存到：" + _path);
                }
                catch (Exception e)
                {
                    Debuger.LogError(e.ToString());
                    ShowNotice("图片保存失败！");
                }
            });
            request.Send();
        }

        /// <summary>
        /// PNG data as it is, other picture data decoded and encoded as PNG, null when it is no
        /// picture.
        /// </summary>
        private static byte[] ToPng(byte[] _data)
        {
            if (_data.Length > 8 && _data[0] == 0x89 && _data[1] == 0x50 && _data[2] == 0x4E && _data[3] == 0x47)
            {
                return _data;
            }
            Texture2D _tex = new Texture2D(2, 2);
            if (!_tex.LoadImage(_data))
            {
                UnityEngine.Object.Destroy(_tex);
                return null;
            }
            byte[] _png = _tex.EncodeToPNG();
            UnityEngine.Object.Destroy(_tex);
            return _png;
        }

        private static void ShowNotice(string _text)
        {
            SnackbarManager.Show(_text, 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
            {
                Debuger.Log("Action clicked");
            });
        }
    }
}
