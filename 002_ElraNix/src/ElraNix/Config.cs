using System;
using System.IO;
using UnityEngine;

namespace ElraNix
{
    /// <summary>
    /// 本地图片的保存路径. Each read gives a new PNG file path (date and time plus a running
    /// number) in its folder under Application.persistentDataPath, and makes sure the folder
    /// exists, so every capture is kept as its own file.
    /// </summary>
    public static class Config
    {
        private static int s_nImageIndex = 0;

        /// <summary>
        /// 效果图: persistentDataPath/ScreenShots/&lt;time&gt;_&lt;n&gt;.png
        /// </summary>
        public static string PathScreenShotsImg
        {
            get { return NewImagePath("ScreenShots"); }
        }

        /// <summary>
        /// 全景图: persistentDataPath/FullViewImg/&lt;time&gt;_&lt;n&gt;.png
        /// </summary>
        public static string PathFullViewImg
        {
            get { return NewImagePath("FullViewImg"); }
        }

        private static string NewImagePath(string _folder)
        {
            string _dir = Application.persistentDataPath + "/" + _folder;
            Directory.CreateDirectory(_dir);
            s_nImageIndex++;
            return _dir + "/" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + s_nImageIndex + ".png";
        }
    }
}
