using System.Collections.Generic;

namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// A saved design: the house, the viewer's pose, the placed furniture grouped by product and the state of the
    /// scene's preset products. Stored as the house_json of a design.
    /// </summary>
    public class HouseDesignContent
    {
        public HouseMessage housemessage;
        public FirstPersonData firstpersondata;
        public List<ProductInstanceList> productinstancelist;
        public List<PreProductInfo> preProductInfoList;

        public void setHouseDesignContent(HouseDesignContent _content)
        {
            housemessage = _content.housemessage;
            firstpersondata = _content.firstpersondata;
            productinstancelist = _content.productinstancelist;
            preProductInfoList = _content.preProductInfoList;
        }
    }

    /// <summary>
    /// Position, scale and rotation (x, y, z, w) of the first-person view.
    /// </summary>
    public class FirstPersonData
    {
        public double[] position;
        public double[] scale;
        public double[] rotation;
    }

    /// <summary>
    /// The placed copies of one data item. datatype: 0 house message, 1 product, 2 picture, -1 other.
    /// </summary>
    public class ProductInstanceList
    {
        public int datatype;
        public string modelname;
        public string productid;
        public List<ProductInstanceInfo> objinstance;
    }

    /// <summary>
    /// One placed copy: its name and world position, rotation (x, y, z, w) and local scale.
    /// </summary>
    public class ProductInstanceInfo
    {
        public string name;
        public double[] position;
        public double[] rotation;
        public double[] scale;
    }

    /// <summary>
    /// A preset product of the scene: isremove 1 when it was removed, else its name and pose.
    /// </summary>
    public class PreProductInfo
    {
        public int isremove;
        public string name;
        public double[] position;
        public double[] rotation;
        public double[] scale;
    }

    /// <summary>
    /// A design as the design-content service stores it.
    /// </summary>
    public class DesignData
    {
        public string housdedesigncontentid;
        public string userdefinename;
        public string housename;
        public string productid;
        public string style;
        public string pictures;
        public string vrpictures;
        public string description;
        public string housedesigncontent;
        public string userid;

        public void setDesignData(DesignData _data)
        {
            housdedesigncontentid = _data.housdedesigncontentid;
            userdefinename = _data.userdefinename;
            housename = _data.housename;
            productid = _data.productid;
            style = _data.style;
            pictures = _data.pictures;
            vrpictures = _data.vrpictures;
            description = _data.description;
            housedesigncontent = _data.housedesigncontent;
            userid = _data.userid;
        }
    }

    /// <summary>
    /// Where a product stands.
    /// </summary>
    public enum PlacePosition
    {
        Ground,
    }

    /// <summary>
    /// A product placed in a design.
    /// </summary>
    public class ProductData : UIData
    {
        public PlacePosition placePostion;
    }

    /// <summary>
    /// A picture product, as JsonParse reads it from a list reply.
    /// </summary>
    public class PictureData : UIData
    {
        public string product_id;
        public string productName;
        public string sellerName;
        public string brandName;
        public string storePhone;
        public string storeMobile;
        public string storeAddress;
        public string storeLogoUrl;
        public string storeBannerUrl;
        public string brandLogoUrl;
        public string brandBannerUrl;
        public string productIconUrl;
        public string productImageBannerUrl;
        public int price;
        public string size;
        public string marque;
        public string description;
        public bool isDelete;
        public int favorite_times;
        public string material;
        public string shape;
        public string style;
        public bool hasPictureFrame;
        public int width;
        public int height;
        public string pictureUrl;
    }
}
