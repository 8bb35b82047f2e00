using System;
using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 公用的静态函数: re-login, platform bits, string checks, time text, and the conversions
    /// between transforms and the double arrays a saved design (HouseDesignContent) keeps.
    /// </summary>
    public static class StaticFunction
    {
        #region 重新登录
        /// <summary>
        /// The token is no longer valid (logged in elsewhere or expired): shows the notice and
        /// goes back to the login page, leaving the design scene when in design mode.
        /// </summary>
        public static void ReLogIn(string _notice)
        {
            Debuger.LogError("ReLogIn: " + _notice);
            MaterialUI.SnackbarManager.Show(_notice, 2f, new Color(0, 0, 0, 1), new Color(255, 255, 255, 255), 18, string.Empty, () =>
            {
                Debuger.Log("Action clicked");
            });
            if (VRRoomMainUI2.instance != null)
            {
                VRRoomMainUI2.StaticQuitLogin();
            }
            else if (UIManager.instance != null)
            {
                UIManager.instance.LogInPage.SetActive(true);
                UIManager.instance.MainUIPage.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// 64 for a 64-bit player, 32 otherwise.
        /// </summary>
        public static int GetWinBit()
        {
            return IntPtr.Size == 8 ? 64 : 32;
        }

        /// <summary>
        /// Makes a string safe to post: null becomes empty, anything else loses its outer blanks.
        /// </summary>
        public static void CheckString(ref string _str)
        {
            if (_str == null)
            {
                _str = string.Empty;
                return;
            }
            _str = _str.Trim();
        }

        /// <summary>
        /// 时间戳转日期: Unix seconds as text to the local date "yyyy-MM-dd", e.g. "1514764800"
        /// gives "2018-01-01" in UTC+8. Null gives an empty string; text that is no number is
        /// returned as it is (it is already a date).
        /// </summary>
        public static string GetStringDayTime(string _timeStamp)
        {
            if (_timeStamp == null)
            {
                return string.Empty;
            }
            long _seconds;
            if (!long.TryParse(_timeStamp.Trim(), out _seconds))
            {
                return _timeStamp;
            }
            DateTime _start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return _start.AddSeconds(_seconds).ToLocalTime().ToString("yyyy-MM-dd");
        }

        #region 位置数据转换
        public static double[] convertVector3toArray(Vector3 _v)
        {
            return new double[] { _v.x, _v.y, _v.z };
        }

        /// <summary>
        /// In the order x, y, z, w.
        /// </summary>
        public static double[] convertQuaterniontoArray(Quaternion _q)
        {
            return new double[] { _q.x, _q.y, _q.z, _q.w };
        }

        /// <summary>
        /// A null array or one shorter than 3 gives Vector3.zero and logs an error.
        /// </summary>
        public static Vector3 convertArrayToVector3(double[] _array)
        {
            if (_array == null || _array.Length < 3)
            {
                Debuger.LogError("convertArrayToVector3: wrong array!");
                return Vector3.zero;
            }
            return new Vector3((float)_array[0], (float)_array[1], (float)_array[2]);
        }

        /// <summary>
        /// Reads x, y, z, w; a null array or one shorter than 4 gives Quaternion.identity and logs
        /// an error.
        /// </summary>
        public static Quaternion convertArrayToQuaternion(double[] _array)
        {
            if (_array == null || _array.Length < 4)
            {
                Debuger.LogError("convertArrayToQuaternion: wrong array!");
                return Quaternion.identity;
            }
            return new Quaternion((float)_array[0], (float)_array[1], (float)_array[2], (float)_array[3]);
        }

        /// <summary>
        /// One placed copy: its name, world position and rotation, and local scale.
        /// </summary>
        public static ProductInstanceInfo convertGameObjectToProductInstanceInfo(GameObject _obj)
        {
            ProductInstanceInfo _info = new ProductInstanceInfo();
            _info.name = _obj.name;
            _info.position = convertVector3toArray(_obj.transform.position);
            _info.rotation = convertQuaterniontoArray(_obj.transform.rotation);
            _info.scale = convertVector3toArray(_obj.transform.localScale);
            return _info;
        }
        #endregion
    }
}
