/*
 * Turns server JSON replies into UIData items for scrolling lists. Each list method reads the
 * reply's "data" array and hands every element to parseProductData. That method looks at the
 * element's "type" field and builds a PictureData only for type "1"; every other element gives
 * null and is skipped. The methods call the parser through the static instance, so a JsonParse
 * component must have run Awake before any parse starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using LitJson;

namespace ElraNix.DataNotConfuser
{
    public class JsonParse : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake. If there are several components, the last one to wake is used.
        /// </summary>
        public static JsonParse instance;

        public JsonParse()
        {
        }
        public void Start()
        {
        }

        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Parses into _product_list and then reloads _scroller once after the loop, not once per
        /// item, so the scroller sees the whole batch. When "data" is not an array, nothing is
        /// added and the scroller is not reloaded. The message and code fields are only logged and
        /// are not checked.
        /// </summary>
        public IEnumerator parseDataForGalbevelScroller(List<UIData> _product_list, string _json_text, EnhancedScroller _scroller = null, bool isAddData = false)
        {
            JsonData jd = JsonMapper.ToObject(_json_text);
            Debuger.Log("message is " + jd["message"]);
            Debuger.Log("code is " + jd["code"]);
            JsonData jd2 = jd["data"];
            if (jd2.IsArray)
            {
                Debuger.Log("jd2 is array!!");
                int length = jd2.Count;
                Debuger.Log("jd2.Count:" + length);
                // When no list is passed, items are collected in a list created here.
                if (_product_list == null)
                {
                    _product_list = new List<UIData>();
                }
                for (int i = 0; i < length; i++)
                {

                    JsonData _jd = jd2[i];
                    // Reached through the static instance rather than this, so it depends on Awake
                    // having set it.
                    UIData _data = instance.parseProductData(_jd);
                    if (_data != null)
                    {
                        _product_list.Add(_data);
                    }

                }

                if (_scroller != null)
                {
                    _scroller.ReloadData();
                }
            }

            // All parsing runs before this first yield, so when the coroutine is started the work
            // finishes inside the StartCoroutine call. The yield then ends the coroutine one frame
            // later.
            yield return null;
        }

        /// <summary>
        /// Same flow as parseDataForGalbevelScroller: the "data" array is parsed item by item, rejected
        /// items are skipped, and the scroller is reloaded once at the end.
        /// </summary>
        public IEnumerator ParseDataForHouseTypeScroller(List<UIData> _house_list, string json_text, EnhancedScroller _scroller = null, bool isAddData = false)
        {
            Debuger.Log("text" + json_text);
            JsonData jd = JsonMapper.ToObject(json_text);
            JsonData jd2 = jd["data"];
            Debuger.Log("data" + jd2);
            if (jd2.IsArray)
            {
                int length = jd2.Count;
                Debuger.Log("jd2.Count:" + length);
                if (_house_list == null)
                {
                    _house_list = new List<UIData>();
                }
                for (int i = 0; i < length; i++)
                {
                    JsonData _jd = jd2[i];
                    UIData _data = instance.parseProductData(_jd);
                    if (_data != null)
                    {
                        _house_list.Add(_data);
                    }
                }

                if (_scroller != null)
                {
                    _scroller.ReloadData();
                }

            }


            yield return null;
        }

        /// <summary>
        /// Reads nothing from _json_data and returns an empty UIData.
        /// </summary>
        public UIData parseData(JsonData _json_data)
        {
            UIData _data = new UIData();
            return _data;
        }

        public UIData parseProductData(JsonData _json_data)
        {
            // A missing type gives null. Type "0" and any value other than "1" also give null, so
            // every non-picture element is dropped by the callers.
            string _type = GalbevelJson.getJsonData(_json_data, "type");
            Debuger.Log("_type is " + _type);
            if (_type == null)
            {
                return null;
            }
            if (_type.Equals("1"))
            {
                return parsePictureData(_json_data);

            }
            else if (_type.Equals("0"))
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Maps the server's picture fields onto PictureData. brandName and size are always null
        /// and price is always 0, whatever the JSON holds.
        /// </summary>
        public UIData parsePictureData(JsonData _json_data)
        {
            PictureData _data = new PictureData();
            _data.product_id = GalbevelJson.getJsonData(_json_data, "pictureCode");
            _data.productName = GalbevelJson.getJsonData(_json_data, "pictureName");
            _data.sellerName = GalbevelJson.getJsonData(_json_data, "sellerName");
            _data.brandName = null;
            _data.storePhone = GalbevelJson.getJsonData(_json_data, "sellerPhone");
            _data.storeMobile = GalbevelJson.getJsonData(_json_data, "sellerMobile");
            _data.storeAddress = GalbevelJson.getJsonData(_json_data, "sellerAddress");
            _data.storeLogoUrl = GalbevelJson.getJsonData(_json_data, "storeLogo");
            _data.storeBannerUrl = GalbevelJson.getJsonData(_json_data, "storeBanner");
            _data.brandLogoUrl = GalbevelJson.getJsonData(_json_data, "brandLogoUrl");
            _data.brandBannerUrl = GalbevelJson.getJsonData(_json_data, "brandBannerUrl");
            _data.productIconUrl = GalbevelJson.getJsonData(_json_data, "pictureIcon");
            _data.productImageBannerUrl = GalbevelJson.getJsonData(_json_data, "banner_img");
            _data.price = 0;

            _data.size = null;
            _data.marque = GalbevelJson.getJsonData(_json_data, "marque");
            _data.description = GalbevelJson.getJsonData(_json_data, "productDescript");
            _data.isDelete = GalbevelJson.getBoolJsonData(_json_data, "isdelete");
            // int.Parse throws if "favorite", "pictureWidth" or "pictureHeight" is not an integer
            // string. The exception leaves this method and the parsing coroutine, so no later
            // items are added.
            _data.favorite_times = int.Parse(GalbevelJson.getJsonData(_json_data, "favorite"));
            _data.material = GalbevelJson.getJsonData(_json_data, "productMaterial");
            _data.shape = GalbevelJson.getJsonData(_json_data, "shape");
            _data.style = GalbevelJson.getJsonData(_json_data, "style");
            _data.hasPictureFrame = GalbevelJson.getBoolJsonData(_json_data, "hasPictureFrame");
            _data.width = int.Parse(GalbevelJson.getJsonData(_json_data, "pictureWidth"));
            _data.height = int.Parse(GalbevelJson.getJsonData(_json_data, "pictureHeight"));
            _data.pictureUrl = GalbevelJson.getJsonData(_json_data, "pictureUrl");
            return _data;
        }
    }
}
