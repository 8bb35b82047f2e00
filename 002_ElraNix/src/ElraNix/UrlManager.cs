/*
 * Builds the endpoint strings the app calls. Most methods add a fixed relative path to the static
 * base_url or base_mall_url, a few add caller values to a query string, and some return fixed
 * absolute addresses that ignore both bases. Alongside it, LocalDatabase keeps one
 * ModelDownloadState record per model name in an embedded iBoxDB store under the app's persistent
 * data folder, so callers can check whether a model finished downloading and read its progress.
 * LocalDatabase opens the store in Awake and sets its static instance, so its query methods depend
 * on Awake having run first.
 */
using System;
using UnityEngine;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
	public class UrlManager : MonoBehaviour {

        #region Interface addr

        /// <summary>
        /// Both bases start empty and are used as plain prefixes, so until they are assigned every
        /// builder returns only its relative path. Nothing adds a separator, so a base must already
        /// end with "/" for paths such as "app1/house/city" to join correctly.
        /// </summary>
        public static string base_url = string.Empty;
        public static string base_mall_url = string.Empty;

        /// <summary>
        /// The register and password pages use the mall base, not base_url.
        /// </summary>
        public static string GetRegisterUrl()
        {
            return base_mall_url + "register.php";
        }


        public static string GetForgotPasswordUrl()
        {
            return base_mall_url + "findPwd.php";
        }


        //城市查询统计 URL:index.php/app1/house/city
        public static string GetCityListUrl()
        {
            return base_url + "app1/house/city";
        }


        //获取户型的风格 URL:index.php/app1/house/house_style
        public static string GetHouseStyleUrl()
        {
            return base_url + "app1/house/house_style";
        }


        //获取客户端最新版本接口 URL:app1/index/version
        public static string GetVersionUpdateUrl()
        {
            return base_url + "app1/index/version";
        }


        //获取热搜关键词 URL:app1/house/hot_keywords
        public static string GetHotKeywords()
        {
            return base_url + "app1/house/hot_keywords";
        }


        //获取作品详情 URL:index.php/app1/house/house_detail
        public static string GetHouseDetailsUrl()
        {
            return base_url + "app1/house/house_detail";
        }


        //点击一键购物后，根据户型id查询该户型下所有家居的购买状态信息 URL:app1/order/order_status
        public static string GetOrderStatusUrl()
        {
            return base_url + "app1/order/order_status";
        }


        //获取我的家居收藏列表 URL:/app1/furniture/my_collect
        public static string GetFavorFurnitureListUrl()
        {
            // This path starts with "/", unlike its neighbours, and is appended exactly as
            // written.
            return base_url + "/app1/furniture/my_collect";
        }


        //根据条件查询家居列表 URL:app1/furniture/furniture_list
        public static string GetFurnitureListUrl()
        {
            return base_url + "app1/furniture/furniture_list";
        }


        //我的作品批量删除 URL:/app1/design/design_more_del
        public static string GetRemoveWorkUrl()
        {
            return base_url + "app1/design/design_more_del";
        }


        //获取电商二维码接口
        public static string GetQRCodeUrl(string _id, string type)
        {
            // Caller values go into the query without escaping. For example, ("12", "1") gives
            // base_url + "app1/qrcode/code_prduct?id=12&type=1".
            return base_url + "app1/qrcode/code_prduct?id=" + _id + "&type=" + type;
        }


        //登录
        public static string GetLoginUrl()
        {
            return base_url + "app1/index/login";
        }


        //获取房屋信息
        public static string GetHouseListUrl()
        {
            return base_url + "app1/house/house_list";
        }


        //获取用户消费信息（用于查询用户余额 URL:index.php/app1/order/user_account_mes
        public static string GetMemberInfoUrl()
        {
            return base_url + "app1/order/user_account_mes";
        }


        //根据条件查询虚拟家居列表 URL:index.php/app1/virtual/virtual_list
        public static string GetDesignListUrl()
        {
            return base_url + "app1/virtual/virtual_list";
        }


        //把用户的作品 发布虚拟家居到别人的VR产品库 URL:app1/design/design_to_virtual
        public static string GetChangeDesignToVirtualUrl()
        {
            return base_url + "app1/design/design_to_virtual";
        }


        //显示我的户型图列表 URL:index.php/app1/virtual/person_virtual
        public static string GetMyDesignListURL()
        {
            return base_url + "app1/virtual/person_virtual";
        }


        //作品列表 URL:index.php/app1/design/design_list
        public static string GetMyWorkListUrl()
        {
            return base_url + "app1/design/design_list";
        }

        /// <summary>
        /// Ignores both bases. The model name sits between a fixed folder and the ".assetBundle"
        /// suffix, so "chair" gives an address ending in "/chair.assetBundle".
        /// </summary>
        public static string getAbURLForAssetBundle(string model_name)
        {
            return "http://assets.example/windows54/" + model_name + ".assetBundle";
        }


        public static string GetProductDetailsUrl()
        {
            return base_url + "app1/furniture/furniture_detail";
        }


        //获取作品内容
        public static string GetSceneDataUrl(string _url)
        {
            // _url must already be a path relative to base_url. It is appended unchanged.
            return base_url + (_url);
        }
        #endregion


        //获取家居大类的URL:app1/furniture/category
        public static string GetFunitureCategoryUrl()
        {
            return base_url + "app1/furniture/category";
        }

        //从用户库里删除虚拟家居 URL:/app1/virtual/virtual_more_del
        public static string GetRemovePersonVirtualUrl()
        {
            return base_url + "app1/virtual/virtual_more_del";
        }


        //添加收藏家居 URL:/App1/collection/collect_add
        public static string GetAddFavorUrl()
        {
            // The capital "A" in "App1" is sent as written, and the same holds for the other
            // "App1" paths.
            return base_url + "App1/collection/collect_add";
        }

        //添加空白的房屋
        public static string GetCreateEmptyHouseUrl()
        {
            return base_url + "app1/house/house_empty";
        }

        //添加效果图 URL:index.php/app1/house/effect_add
        public static string GetAddEffectImageUrl()
        {
            return base_url + "app1/house/effect_add";
        }

        //删除一首户型图中的一组效果图或全景图 URL:index.php/app1/virtual/effect_del
        public static string GetRemoveEffectImageUrl()
        {
            return base_url + "app1/virtual/effect_del";
        }


        //更新户型图（可以更新名子，价格，户型图片，对应的家居信息）URL:index.php/app1/house/house_update
        public static string GetUpdateHouseUrl()
        {
            return base_url + "app1/house/house_update";
        }


        //添加新的户型图（不含图片）URL:index.php/app1/house/house_other
        public static string GetAddNewHouseUrl()
        {
            return base_url + "app1/house/house_other";
        }


        //更新户型图的封面图片 URL:index.php/app1/virtual/cover_setup
        public static string GetSetupCoverImageUrl()
        {
            return base_url + "app1/virtual/cover_setup";
        }


        //C2B购物检查  URL:app1/order/order_buy_check
        public static string GetCheckOrderUrl()
        {
            return base_url + "app1/order/order_buy_check";
        }


        //C2B购物订单状态信息 URL:app1/order/order_status
        public static string GetCheckOrderStatusUrl()
        {
            // Builds the same string as GetOrderStatusUrl.
            return base_url + "app1/order/order_status";
        }

        //  商      户         平      台      接      口      （官方接口）

        //商城订单默认页面 URL:
        public static string GetOrderUrl()
        {
            // Uses the mall base, like the other merchant-platform pages below.
            return base_mall_url + "vroom_order.php";
        }


        //从用户工具页面跳转商城页面 URL:
        public static string GetGoToMallUrl(string _url_code)
        {
            // _url_code is appended unescaped after "url_code=".
            return base_mall_url + "vroom_autologin.php?url_code=" + (_url_code);
        }


        //向后台PHP上传360贴图 URL:index.php/app1/house/panorama_add
        public static string GetAddVRImageUrl()
        {
            return base_url + "app1/house/panorama_add";
        }


        //C2B购物创建订单 URL:app1/order/order_product
        public static string GetCreateOrderUrl()
        {
            return base_url + "app1/order/order_product";
        }


        //点击支付后生成的该订单对应的二维码方法 URL:app1/order/qrcode_wxpay
        public static string GetQRCodePayUrl()
        {
            return base_url + "app1/order/qrcode_wxpay";
        }


        //获取支付宝支付的页面 URL:app1/order/alipay_pc
        public static string GetAlipayUrl(string _order_id)
        {
            // The order id becomes the order_number query value without escaping.
            return base_url + "app1/order/alipay_pc?order_number=" + _order_id;
        }


        //删除一个收藏家居 URL:/App1/collection/collect_delete
        public static string GetDeleteFavorUrl()
        {
            return base_url + "App1/collection/collect_delete";
        }


        //效果图外的别的接口
        public static string GetProductModelUrl(string _product_id)
        {
            Debuger.LogError("没有完成，GetProductModelUrl");
            return null;
        }
        
        //获取商城图片
        public static string GetMallImageUrl(string _addr)
        {
            // The choice between the two image builders only decides which base is put in front of
            // _addr; _addr itself is not changed.
            return base_mall_url + _addr;
        }


        //获取图片
        public static string GetImageUrl(string _addr)
        {
            return base_url + _addr;
        }


        //意见反馈
        public static string GetFeedbackUrl()
        {
            return base_url + "app1/message/option_add";
        }


        //消息列表
        public static string GetMessageListUrl()
        {
            return base_url + "app1/message/message_list";
        }


        //一键已读
        public static string GetMessageAllReadUrl()
        {
            return base_url + "app1/message/message_all_read";
        }


        //消息详情
        public static string GetMessageDetailsUrl()
        {
            return base_url + "app1/message/message_detail";
        }


        //清空全部已读信息
        public static string GetRemoveAllReadMsgsUrl()
        {
            return base_url + "app1/message/message_delall";
        }


        //消息单条消息删除
        public static string GetRemoveSingleMsgUrl()
        {
            return base_url + "app1/message/message_del";
        }

        /// <summary>
        /// This and the following builders return fixed absolute addresses, so changes to base_url
        /// or base_mall_url do not affect them.
        /// </summary>
        public static string GetNetwork_Url()
        {
            return "http://mall.example/#";
        }

        public static string getHouseModelUrl()
        {
            return "http://models.example/room_test/Room_test01.assetBundle";
        }

        //获取房型上传的URL
        public static string getSendHouseDesignUrl()
        {
            return "http://design.example/shop2/index.php/Home/Api/uploadhousedesigncontent";
        }
        public static string getFetchHouseDesignUrl()
        {
            return "http://design.example/shop2/index.php/Api/gethousedesigncontent";
        }

        /// <summary>
        /// _x becomes "from" and _y becomes "to". For example, (0, 20, "a", "b") ends in
        /// "?place=a&amp;type=b&amp;from=0&amp;to=20".
        /// </summary>
        public static string getClassifyUrl(int _x, int _y, string _place, string _type)
        {
            return "http://tools.example/master/searcharea?place=" + _place + "&type=" + _type + "&from=" + _x + "&to=" + _y;
        }

        //上传路径图
        public static string GetUploadPathMapUrl()
        {
            return "http://tools.example/master/uploadpathmap";
        }
        #region mall WebView URLS
        public static string GetBalanceListUrl()
        {
            return base_url + "app1/order/balance_list";
        }


        public static string GetRechargeListUrl()
        {
            return base_url + "app1/order/pay_list";
        }


        public static string GetDesignBuyListUrl()
        {
            return base_url + "app1/design/design_buyts";
        }


        public static string GetFavorListUrl()
        {
            return base_url + "App1/collection/collect_list";
        }
        #endregion

        /// <summary>
        /// Same string as GetCheckOrderUrl.
        /// </summary>
        public static string GetUrl_Vroom_AoeKeyBuy_check()
        {
            return base_url + "app1/order/order_buy_check";
        }

		/// <summary>
		/// Same string as GetOrderUrl.
		/// </summary>
		public static string GetUrl_Vroom_AoeKeyBuy_buy()
        {
            return base_mall_url + "vroom_order.php";
        }


        //删除我上传的户型
        public static string GetDelUserUploadContent()
        {
            // "Design" is written with a capital letter here and in the next two builders.
            return base_url + "app1/Design/house_user_del";
        }

        //获取我上传的户型
        public static string GetUserUploadHouseList()
        {
            return base_url + "app1/Design/house_user_list";
        }

        //获取用户上传的详细信息
        public static string GetUserUploadDetail()
        {
            return base_url + "app1/Design/house_user_detail";
        }
	}

    /// <summary>
    /// One stored row per model, keyed by modelName in the "ModelDownloadState" table.
    /// </summary>
    public class ModelDownloadState
    {
        public string modelName;
        public string saveLocalModelName;
        public float progress;
        public bool isDownloaded;
        /// <summary>
        /// Starts at -1 until a caller stores a real size.
        /// </summary>
        public int size = -1;
    }

    /// <summary>
    /// Keeps the download state of models in an embedded database that persists across runs.
    /// </summary>
    public class LocalDatabase : MonoBehaviour
    {
        public static LocalDatabase instance;
        private string path;
        /// <summary>
        /// The database handle. db is the box opened from it and is used for all reads and writes.
        /// </summary>
        public iBoxDB.LocalServer.DB modelDB;
        public iBoxDB.LocalServer.DB.AutoBox db;

        /// <summary>
        /// Opens the store only once: after the first call db is set, and later calls do nothing.
        /// </summary>
        private void initDB()
        {
            if (db == null)
            {
                // Points the database root at the persistent data folder before the database
                // object is created.
                iBoxDB.LocalServer.DB.Root(Application.persistentDataPath, null);

                //如果你的游戏开启了混淆功能（比如.Net reactor)那么必须在代码里保留如下函数，并在Awake函数里调用，不要移除该函数。否则iBoxDB会出错
                Xamarin_IL2CPP_MakeSureClassesAreLinked();
                // The table and its key field must be declared before Open. Declaring them after
                // the store is open has no effect on this session.
                modelDB = new iBoxDB.LocalServer.DB(2016, path);
                modelDB.GetConfig().EnsureTable<ModelDownloadState>("ModelDownloadState", ("modelName"));
                modelDB.MinConfig();
                db = modelDB.Open();
            }
        }

        /// <summary>
        /// path must be assigned before initDB, because the database constructor reads it.
        /// </summary>
        private void Awake()
        {
            instance = this;
            path = Application.persistentDataPath;
            initDB();
        }

        /// <summary>
        /// A model counts as present only when its row exists and isDownloaded is true. A row that
        /// is only partly downloaded gives false.
        /// </summary>
        public bool hasModel(string _model_name)
        {
            ModelDownloadState _state = db.SelectKey<ModelDownloadState>("ModelDownloadState", _model_name);
            if (_state == null)
            {
                return false;
            }
            else
            {
                return _state.isDownloaded;
            }
        }

        /// <summary>
        /// Looks the key up first so a new model is inserted and a known one is updated in place.
        /// The result is true whenever the call returns.
        /// </summary>
        public bool updateModel(ModelDownloadState _state)
        {
            ModelDownloadState _stored = db.SelectKey<ModelDownloadState>("ModelDownloadState", _state.modelName);
            if (_stored == null)
            {
                db.Insert("ModelDownloadState", _state);
            }
            else
            {
                db.Update("ModelDownloadState", _state);
            }
            return true;
        }

        /// <summary>
        /// No row gives 0 and a finished download gives 1. Otherwise the stored progress is
        /// returned as saved, so a row with isDownloaded true and progress 0.4 still reports 1.
        /// </summary>
        public float getDownloadProgeress(string _model_name)
        {
            ModelDownloadState _state = db.SelectKey<ModelDownloadState>("ModelDownloadState", _model_name);
            if (_state == null)
            {
                return 0;
            }
            if (_state.isDownloaded)
            {
                return 1f;
            }
            return _state.progress;
        }

        /// <summary>
        /// The tick count is never 0 at run time, so the body never runs. Its calls keep the
        /// referenced file and threading members in builds that strip code nothing refers to.
        /// </summary>
        static void Xamarin_IL2CPP_MakeSureClassesAreLinked()
        {
            if (DateTime.Now.Ticks == 0)
            {

                new System.IO.FileStream("", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite, 1);
                new System.IO.FileStream("", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite, 1, false);

                System.IO.File.Delete(System.IO.FileAccess.ReadWrite.ToString());
                System.IO.File.Exists(System.IO.FileShare.ReadWrite.ToString());
                string.Intern(System.IO.FileOptions.None.ToString());
                System.Threading.Thread.Sleep(System.IO.FileMode.OpenOrCreate.GetHashCode());
            }
        }
    }
}
