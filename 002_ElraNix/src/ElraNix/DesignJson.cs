/*
 * Serializes the live design scene into JSON strings with LitJson. Order strings list goods ids
 * with quantities as text, either for one product or for every product placed in the scene.
 * GenerateHouseDesignContent records the house message, the first-person pose, each placed object
 * grouped by its UIData key, and the state of pre-placed scene products. Every builder reads the
 * static HouseDesignManager or PreSceneManager instances, so it is only meaningful while those
 * scene managers exist.
 */
using System.Collections.Generic;
using ElraNix.DataNotConfuser;
using UnityEngine;
using LitJson;
using ElraNix.Pack;

namespace ElraNix
{
    public class DesignJson
    {


        private List<GameObject> objs;
        public int parseVersion = 1;

        public static string GenerateJsonFromDesign(ElraNix.DataNotConfuser.HouseMessage _houseData,Dictionary<ProductData,List<GameObject>> _dict)
        {
            return null;
        }

        

        public static Dictionary<string, List<ProductInstanceList>> GenerateDesignFromJson(string _json)
        {
            return null;
        }

        public static Dictionary<string, List<ProductInstanceInfo>> generateDesignFromJson(JsonData _json_data)
        {
            return null;
        }
        /// <summary>
        /// For example, ("A12", 3) gives one order entry with goods_id "A12" and num "3". The
        /// quantity is written as a string.
        /// </summary>
        public static string GenerateOneProductOrderString(string _product_id, int _num = 1)
        {
            OneKeyOrderData _order_data = new OneKeyOrderData();

            // Creates the order list only if OneKeyOrderData did not already create one.
            if (_order_data.order == null)
            {
                _order_data.order = new List<SingleOrderData>();
            }
            SingleOrderData _item_data = new SingleOrderData();
            _item_data.goods_id = _product_id;
            _item_data.num = _num.ToString();

            _order_data.order.Add(_item_data);

            return JsonMapper.ToJson(_order_data);

        }


        /// <summary>
        /// Builds one order line per product in the current design, with the number of placed
        /// instances as the quantity. Products with zero instances are left out. Returns null when
        /// there is no HouseDesignManager. Keys that are not a ProductBaseData (a picture, a house
        /// message) are left out.
        /// </summary>
        public static string GenerateOneKeyOrderString()
        {
            if (HouseDesignManager.instance == null)
            {
                return null;
            }

            OneKeyOrderData _order_data = new OneKeyOrderData();
            if (_order_data.order == null)
            {
                _order_data.order = new List<SingleOrderData>();
            }

            foreach (KeyValuePair<UIData, List<GameObject>> item in HouseDesignManager.instance.data_obj_list_dict)
            {
                ProductBaseData _product_data = item.Key as ProductBaseData;
                if (_product_data == null)
                {
                    continue;
                }
                SingleOrderData _item_data = new SingleOrderData();
                _item_data.goods_id = _product_data.goods_id;
                // The quantity is the count of placed GameObjects for that product, so two copies
                // in the scene give num "2".
                _item_data.num = item.Value.Count.ToString();
                if (item.Value.Count > 0)
                {
                    _order_data.order.Add(_item_data);
                }
            }
            return JsonMapper.ToJson(_order_data);

        }

        /// <summary>
        /// Returns null when there is no HouseDesignManager. Otherwise every key in
        /// data_obj_list_dict becomes one ProductInstanceList, including keys with no instances,
        /// and the result also carries the pre-scene product states.
        /// </summary>
        public static string GenerateHouseDesignContent()
        {
            if (HouseDesignManager.instance == null)
            {
                return null;
            }
            HouseDesignContent _json_out = new HouseDesignContent();

            _json_out.housemessage = (HouseDesignManager.instance.m_HouseMessage);
            _json_out.firstpersondata = new FirstPersonData();
            // Position and scale come from the first-person prefab, but rotation comes from the
            // main camera, so the saved view direction follows the camera and not the prefab's
            // body.
            _json_out.firstpersondata.position = StaticFunction.convertVector3toArray(HouseDesignManager.instance.firstPersonPrefab.transform.position);
            _json_out.firstpersondata.scale = StaticFunction.convertVector3toArray(HouseDesignManager.instance.firstPersonPrefab.transform.localScale);
            _json_out.firstpersondata.rotation = StaticFunction.convertQuaterniontoArray(HouseDesignManager.instance.mainCameraObject.transform.rotation);
            _json_out.productinstancelist = new List<ProductInstanceList>();

            int count = HouseDesignManager.instance.data_obj_list_dict.Count;
            if (count != 0)
            {
                List<GameObject> item_instance_list;
                // The keys are copied into a list so each index i can be used to look the key up
                // again in the dictionary. The output keeps the dictionary's enumeration order.
                List<UIData> _key_list = new List<UIData>(HouseDesignManager.instance.data_obj_list_dict.Keys);

                for (int i = 0; i < count; i++)
                {
                    ProductInstanceList _list_data = new ProductInstanceList();
                    // The type checks run in this order, so a key matching more than one type gets
                    // the first code that fits: 0 house message, 1 product, 2 picture, -1 anything
                    // else. Only products record a model name and product id.
                    if (_key_list[i] is HouseMessage)
                    {
                        _list_data.datatype = 0;
                    }
                    else if (_key_list[i] is ProductBaseData)
                    {
                        _list_data.datatype = 1;
                        _list_data.modelname = (_key_list[i] as ProductBaseData).model_name;
                        _list_data.productid = (_key_list[i] as ProductBaseData).goods_id;
                    }
                    else if (_key_list[i] is PictureData)
                    {
                        _list_data.datatype = 2;
                    }
                    else
                    {
                        _list_data.datatype = -1;
                    }

                    item_instance_list = HouseDesignManager.instance.data_obj_list_dict[_key_list[i]];
                    int list_size = item_instance_list.Count;
                    if (_list_data.objinstance == null)
                    {
                        _list_data.objinstance = new List<ProductInstanceInfo>();
                    }
                    for (int j = 0; j < list_size; j++)
                    {
                        // Each placed GameObject is turned into one ProductInstanceInfo, in the
                        // same order as its list in the dictionary.
                        _list_data.objinstance.Add(StaticFunction.convertGameObjectToProductInstanceInfo(item_instance_list[j]));
                        Debuger.Log("StaticFunction.convertGameObjectToProductInstanceInfo");
                    }

                    if (_json_out.productinstancelist == null)
                    {
                        _json_out.productinstancelist = new List<ProductInstanceList>();
                    }
                    _json_out.productinstancelist.Add(_list_data);
                }
            }

            // Stays empty when there is no PreSceneManager or no productList, so the field is
            // written as an empty list rather than left out.
            List<PreProductInfo> preProductInfoList = new List<PreProductInfo>();
            if (PreSceneManager.instance != null)
            {
                if (PreSceneManager.instance.productList != null)
                {
                    int _productCount = PreSceneManager.instance.productList.Count;

                    for (int k = 0; k < _productCount; k++)
                    {
                        // Null or inactive entries still add a record, flagged as removed, so the
                        // output list has the same length and order as productList.
                        preProductInfoList.Add(GetPreProductInfo(PreSceneManager.instance.productList[k]));
                    }
                }
            }
            _json_out.preProductInfoList = preProductInfoList;

            // The full JSON string is logged as an error before it is returned.
            string ss = JsonMapper.ToJson(_json_out);
            Debuger.LogError("ss:　" + ss);
            return ss;
        }

        /// <summary>
        /// A null object or one whose own active flag is off gives isremove 1 with no name or
        /// transform. activeSelf ignores parent objects, so a child hidden only through its parent
        /// still counts as present.
        /// </summary>
        public static PreProductInfo GetPreProductInfo(GameObject _obj)
        {
            PreProductInfo _pre_product_info = new PreProductInfo();
            if (_obj == null)
            {
                _pre_product_info.isremove = 1;
                return _pre_product_info;
            }
            if (_obj.activeSelf == false)
            {
                _pre_product_info.isremove = 1;
                return _pre_product_info;
            }
            else
            {
                // Position and rotation are in world space, but scale is local.
                _pre_product_info.isremove = 0;
                _pre_product_info.name = _obj.name;
                _pre_product_info.position = StaticFunction.convertVector3toArray(_obj.transform.position);
                _pre_product_info.rotation = StaticFunction.convertQuaterniontoArray(_obj.transform.rotation);
                _pre_product_info.scale = StaticFunction.convertVector3toArray(_obj.transform.localScale);
                return _pre_product_info;
            }
        }


    }


}
