/*
 * A single popup showing a product's name, specifications and thumbnail, reached through the
 * static Instance that the first copy to wake claims. SmallInfoButton fills it with SetData and
 * places it with Show(Button). Its jump button opens the product details panel and hides the popup
 * two seconds later.
 */
using LitJson;
using ElraNix;
using ElraNix.DataNotConfuser;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SmallFurnitureInfoView2 : MonoBehaviour
{
    public static SmallFurnitureInfoView2 Instance = null;

    public Image image;

    public Text name;

    public Text size;

    public Button m_JumpToProductDetailsView;

    public ProductDetailsUI2 mProductDetailsUI2;

    public ProductBaseData m_data;

    // Use this for initialization

    void Awake()
    {
        Debuger.LogError("SmallFurnitureInfoView2.Awake()");
        // Later copies leave Instance alone, so the first one stays the shared popup.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private IEnumerator WaitSecondsToHide(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Hide();
    }

    public void DoJumpToProductDetailsView()
    {
        if (m_data != null)
        {
            print(" 商品ID=  " + m_data.goods_id);
            MallListPanel2.instance.mProductDetailsUI2.loadDataById(m_data.goods_id, 2);
        }
        // The delayed hide runs even when there is no data to open.
        StartCoroutine(WaitSecondsToHide(2f));
    }

    /// <summary>
    /// m_data is stored even when null. A null argument fails the is check, so nothing is shown or
    /// loaded.
    /// </summary>
    public void SetData(ProductBaseData _data)
    {
        m_data = _data;
        if (_data is ProductBaseData)
        {
            gameObject.SetActive(true);
            print("小窗体显示数据" + _data == null);
            name.text = _data.goods_name;
            size.text = _data.specifications;
            print("Images=" + UrlManager.GetMallImageUrl(_data.goods_thumb));
            ImageLoader _image_loader =
                image.GetComponent<ImageLoader>();
            // The thumbnail loads only if the image already carries an ImageLoader; none is added
            // here.
            if (_image_loader != null)
            {
                _image_loader.
                    loadImage(UrlManager.GetMallImageUrl(_data.goods_thumb));
            }
        }
    }



    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Show(Button button)
    {
        RectTransform _button_rect =
            button.GetComponent<RectTransform>();
        RectTransform _rect =
            GetComponent<RectTransform>();

        print("********位置=" + _rect.position.y);
        // Buttons below y 400 get the popup 300 units higher; a button at y 250, for example, puts
        // it at 550. Other buttons place it at the button's own position, with z set to 0.
        if (_button_rect.position.y < 400)
        {
            _rect.position =
                new Vector3(_button_rect.position.x, _button_rect.position.y + 300);
        }
        else
        {
            _rect.position =
                new Vector3(_button_rect.position.x, _button_rect.position.y);
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        m_JumpToProductDetailsView.onClick.AddListener(DoJumpToProductDetailsView);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
