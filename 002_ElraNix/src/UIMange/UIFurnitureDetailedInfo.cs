/*
 * Detail panel for one furniture item, with an animated add-to-cart button. Show fills every field
 * and resets the button to its not-added state. A click starts an animation that Update advances
 * each frame on unscaled time. The button width shrinks from 1 to 0 over 0.25 s, then grows back
 * to 1 by 0.5 s while the label changes. The button then snaps to full size, swaps its sprite and
 * is marked added, and further clicks are ignored until the next Show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UIMange
{
    public class UIFurnitureDetailedInfo : UI
    {
        /// <summary>
        /// Set in Awake, which also hides the panel until it is shown.
        /// </summary>
        public static UIFurnitureDetailedInfo instance;
        public RawImage u_imgFurnitureIcon;        // 缩略图
        public Text u_txtName;                     // 名称
        public Text u_txtModelNumber;              // 型号
        public Text u_txtAddress;                  // 城市
        public Text u_txtMaterial;                 // 材质
        public Text u_txtSize;                     // 尺寸
        public Text u_txtIntroduction;             // 说明
        public Text u_txtSeller;                   // 商家店铺
        public Text u_txtCall;                     // 联系人名称
        public Text u_txtPhone;                    // 联系电话

        public Text u_txtAddShoppingCart;          // 添加购物车按钮的文字显示
        public Image u_imgShoppingCart;            // 添加购物车按钮的图片显示
        public GameObject u_pShoppingCart;         // 添加购物车按钮的动效实体（大小缩放）

        /// <summary>
        /// True while the button animation runs; Update does nothing else.
        /// </summary>
        private bool openShoppingCart = false;     // 判断当前是否开启购物车
        private bool isAdd = false;                // 判断是否已经添加购物车

        /// <summary>
        /// Unscaled time of the click, so the animation runs even when timeScale is 0.
        /// </summary>
        private float flyTimeStart = 0;

        void Awake()
        {
            instance = this;
            gameObject.SetActive(false);
        }

        void Update()
        {
            ShoppingCartFly();
        }

        /// <summary>
        /// 获取需要展现的内容
        /// </summary>
        /// <param name="furniture">产品数据</param>
        public void Show(FurnitureData furniture)
        {
            // The icon texture comes from SystemDown by the item's icon key.
            u_imgFurnitureIcon.texture = SystemDown.GetTextue(furniture.icon); // 缩略图
            u_txtName.text      = furniture.name;                              // 名称
            u_txtModelNumber.text = furniture.modelNumber;                     // 型号
            u_txtAddress.text   = furniture.address;                           // 城市
            u_txtMaterial.text  = furniture.material;                          // 材质
            u_txtSize.text      = furniture.size;                              // 尺寸
            u_txtIntroduction.text = furniture.introduction;                   // 说明
            u_txtSeller.text    = furniture.seller;                            // 商家店铺
            u_txtCall.text      = furniture.call;                              // 联系人名称
            u_txtPhone.text     = furniture.phone;                             // 联系电话

            // 初始化购物车按钮
            u_imgShoppingCart.sprite = Resources.Load("Image/System/btnShoppingCart0_260_60", typeof(Sprite)) as Sprite;// 重置购物车按钮图片（返回到木产品时灰色背景）
            // A newly shown item can be added again, but a running animation is not stopped here.
            isAdd = false;
            u_txtAddShoppingCart.text = "添加购物车";
        }

        /// <summary>
        /// 点击添加购物车按钮
        /// </summary>
        public void OnClick_Btn_AddShoppingCart()
        {
            // What the click changes here is the button's animation, label and sprite.
            OpenShoppingCartFly();
            Debuger.Log("-------------------------------------->>> 有点击");
        }

        /// <summary>
        /// 开启购物车缩放
        /// </summary>
        private void OpenShoppingCartFly()
        {
            // Once added, clicks do nothing until Show resets isAdd.
            if (isAdd) return;
            flyTimeStart = Time.unscaledTime;
            openShoppingCart = true;
        }

        /// <summary>
        /// 购物车缩放动效
        /// </summary>
        private void ShoppingCartFly()
        {
            if (!openShoppingCart) return;

            if (Time.unscaledTime - flyTimeStart <= 0.25)   // 当前选中物体，点击购物车按钮后的动作时间 缩小
            {
                // Width shrinks from 1 to 0 over 0.25 s, e.g. 0.1 s after the click gives 0.6.
                u_pShoppingCart.transform.localScale = new Vector3(1 - (Time.unscaledTime - flyTimeStart) * 4, 1, 1);
            }
            else if (Time.unscaledTime - flyTimeStart > 0.25 && Time.unscaledTime - flyTimeStart < 0.5f)    // 当前选中物体，点击购物车按钮后的动作时间 放大
            {
                u_txtAddShoppingCart.text = "已添加购物车";
                // Width grows from 0 back to 1, e.g. 0.4 s after the click gives 0.6.
                u_pShoppingCart.transform.localScale = new Vector3((Time.unscaledTime - flyTimeStart - 0.25f) * 4, 1, 1);
            }
            else  // 当前选中物体，点击购物车按钮后的动作时间 全部放回 大小 1
            {
                // From 0.5 s on, the button is reset to full size, given the added sprite and
                // marked added.
                u_pShoppingCart.transform.localScale = Vector3.one;
                u_imgShoppingCart.sprite = Resources.Load("Image/System/btnShoppingCart1_260_60", typeof(Sprite)) as Sprite;
                openShoppingCart = false;
                isAdd = true;
            }
        }
    }
}
