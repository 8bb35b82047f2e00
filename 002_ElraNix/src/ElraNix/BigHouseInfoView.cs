/*
 * Fills the enlarged house-layout panel shown on the panorama map: a caption built from a
 * HouseBaseData, and a picture loaded through an ImageLoader on the Image, which is added there on
 * first use.
 */
using UnityEngine;
using UnityEngine.UI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 在全景地图界面显示户型信息的放大版
    /// </summary>
    public class BigHouseInfoView : MonoBehaviour {

        [SerializeField]
        private Text m_pInfoText;

        [SerializeField]
        private Image m_pImage;

        public void SetData(HouseBaseData _basedata)
        {
            // For name "A", area 89, shi_num 3 and ting_num 2, the text reads "A 89㎡ 3室2厅".
            m_pInfoText.text = _basedata.name + " " 
                                + _basedata.area + "㎡ "
                                + _basedata.shi_num + "室"
                                + _basedata.ting_num + "厅" ;

            //设定显示户型图
            gameObject.SetActive(true);
            m_pImage.gameObject.SetActive(true);
            //加载户型图

            ImageLoader loader = m_pImage.GetComponent<ImageLoader>();
            if(loader == null)
            {
                loader = m_pImage.gameObject.AddComponent<ImageLoader>();
            }
            // Only a null effect_img_big falls back to img_house.
            if (_basedata.effect_img_big != null)
            {
                loader.loadImage(UrlManager.GetImageUrl(_basedata.effect_img_big));
            }
            else
            {
                loader.loadImage(UrlManager.GetImageUrl(_basedata.img_house));
            }
        }
    }
}
