/*
 * Shows a popup with a QR code for a saved effect image, a panorama or a house. SetData chooses
 * the caption texts for the type, clears the old image, shows the panel and asks QRCodeLoader to
 * load the code for the id and type. ShowHouseQRCode feeds SetData the current house id. The close
 * button and the mask both hide the panel. Also declares the JSON shape of a reply that carries a
 * shared url_code.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElraNix {
    public class ShareQRCodeUI : MonoBehaviour {
        [SerializeField]
        private Button m_CloseButton;
        [SerializeField]
        private Button m_MaskButton;
        [SerializeField]
        private Image m_QRImage;
        [SerializeField]
        private Text m_TypeText;
        [SerializeField]
        private Text m_NoticeText;
        [SerializeField]
        private QRCodeLoader m_QRCodeLoader;

        private void Start() {
            m_CloseButton.onClick.AddListener(OnClickCloseWindow);
            m_MaskButton.onClick.AddListener(OnClickCloseWindow);
        }

        public void ShowHouseQRCode() {
            // Without a house id, the popup is not shown at all and only an error is logged.
            if (HouseDesignManager.instance.house_id == null) {
                Debuger.LogError("Error, when Get HouseDesignManger.instance.house_id!");
                //分享二维码失败!
                return;
            }
            SetData(QRCodeType.house.ToString(), HouseDesignManager.instance.house_id);
        }

        public void SetData(string _image_type,string _id) {
            // Clears the last code so it is not shown while the new one loads.
            m_QRImage.sprite = null;
            // A type other than the three listed keeps the previous captions, but the panel still
            // opens and loads.
            if (_image_type.Equals("effect")) {
                m_TypeText.text = "效果图已保存";
                m_NoticeText.text = "扫描二维码可分享哦~";
            }
            else if (_image_type.Equals("panorama")) {
                m_TypeText.text = "全景图已保存";
                m_NoticeText.text = "扫描二维码可分享哦~";
            }
            else if (_image_type.Equals("house")) {
                m_TypeText.text = "扫描体验";
                m_NoticeText.text = "APP扫码进入VR体验~";
            }

            gameObject.SetActive(true);
            LoadQRCoder(_id, _image_type);
        }

        private void LoadQRCoder(string _id,string _type) {
            m_QRCodeLoader.loadImage(_id,_type);   
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void OnClickCloseWindow() {
            gameObject.SetActive(false);
        }
    }

}

namespace ElraNix.DataNotConfuser {
    /// <summary>
    /// Reply shape with a status code, a message and data.url_code.
    /// </summary>
    public class OrderUsernamePassword
    {
        public string code;
        public string message;
        public UrlCode data;
    }

    public class UrlCode
    {
        // 分享的url
        public string url_code;
    }


}
