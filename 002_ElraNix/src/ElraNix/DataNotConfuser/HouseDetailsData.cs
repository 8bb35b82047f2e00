/*
 * Shapes for house detail data. HouseDetailsJson wraps HouseDetailsData2 in a code/message
 * envelope; that payload holds the house record, a favorite flag, and lists of effect and panorama
 * images. HouseDetailsData is a separate flat shape with bundle fields and URL lists.
 */
using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to the assembly; unlike
    /// HouseDetailsData2, it holds the favorite flag as a bool.
    /// </summary>
    class HouseDetailsData : UIData
    {
        //House ID
        public string houseid;
        //Is Like
        public bool isfavorite;
        //House Name
        public string housename;
        //House Introduction
        public string description;
        //House Filepath
        public string bundleaddress;
        //House Bundlename
        public string bundlename;
        //House Bundleversion
        public string bundleversion;
        //House 3D Cover Icon
        public string housecovericon;
        //House 3D Cover Image
        public string housecoverimage;
        //House 2DIcon Url
        public List<string> houseiconurls;
        //House 2DImage Url
        public List<string> houseimageurls;
        //House VR Cover Icon
        public string housecovervricon;
        //House VR Cover Image
        public string housecovervrimage;
        //Vr 2DIcon Url
        public List<string> vriconurls;
        //Vr 2DImage Url
        public List<string> vrimageurls;
    }

    public class HouseDetailsJson : UIData
    {
        public string code;
        public string message;
        public HouseDetailsData2 data;
    }

    public class HouseDetailsData2 : UIData
    {
        public HouseMessage house_mes;
        /// <summary>
        /// The favorite flag is kept as a string here, not a bool.
        /// </summary>
        public string if_collect;
        public List<EffectImage> house_img_effect;
        public List<PanoramaImage> house_img_panorama;
    }
    public class HouseMessage : UIData
    {
        public string house_id;
        public string name;
        public string content;
        /// <summary>
        /// Asset location and asset name come in per-platform pairs: android, ios and win.
        /// </summary>
        public string asset_android;
        public string asset_ios;
        public string asset_win;
        public string android_name;
        public string ios_name;
        public string win_name;
        public string style;
        public string paintdatajson;
        public string outline;
        public string area;
        public string house_json;
        public string update_time;
        /// <summary>
        /// Room counts are strings, like area, and need parsing before any arithmetic.
        /// </summary>
        public string shi_num;
        public string ting_num;
        public string wei_num;
        public string chu_num;
        public string qu_id;//District Id
    }

    /// <summary>
    /// The two image types do not derive from UIData, unlike the other classes here.
    /// </summary>
    public class EffectImage
    {
        public string effect_id;
        public string effect_img_big;
        public string effect_img_small;
    }

    public class PanoramaImage
    {
        public string panoram_id;
        public string panorama_img;
        public string panorama_img_small;
    }
}
