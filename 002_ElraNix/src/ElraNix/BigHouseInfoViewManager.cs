/*
 * Keeps one enlarged house-info panel for the panorama map and places it beside the brief
 * house-info item that was picked. DisplayBigHouseInfoView loads the panel through
 * PelteVio.GalbevelUIManager, fills it via BigHouseInfoView.SetData and then calls
 * SetLocalPosition. SetLocalPosition reads the brief item's RectTransform stored by the display
 * call, so the two must run in that order. CloseBigHouseInfoView removes the panel after one
 * second, and a display call made within that second cancels the removal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ElraNix;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 在全景地图界面显示户型信息的管理器（因为考虑到不要太多的对象常驻，不使用多个BigHouseInfoView对象）
    /// </summary>
    public class BigHouseInfoViewManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if several managers exist, the last one to wake is the one reachable here.
        /// </summary>
        public static BigHouseInfoViewManager instance;

        [SerializeField]
        private RectTransform m_pCanvasRectTransform;

        #region 几个计算

        private RectTransform mBriefHouseInfoRectTransform;

        private RectTransform m_pBigHouseInfoRectTransform;
        
        /// <summary>
        /// 画布大小
        /// </summary>
        private Vector2 mCanvasVec;
        
        /// <summary>
        /// 小块大小
        /// </summary>
        private Vector2 mPinObjVec;
            
        /// <summary>
        /// 弹出全景大图的框的，大小。
        /// </summary>
        private Vector2 mSelfVec;

        private Vector3 mPinPosition;
        
        /// <summary>
        /// 最后真正的方向
        /// </summary>
        private Vector2 mPlaceDirection;
        
        /// <summary>
        /// 最终的坐标
        /// </summary>
        private Vector3 mFinalPosition;

        #endregion

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Each time this component is enabled, any earlier panel is handed to DestoryUI, so a
        /// leftover panel does not outlive re-enabling.
        /// </summary>
        public void OnEnable()
        {  
            PelteVio.GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView", 0);
        }

        public void CloseBigHouseInfoView ()
        {
            StartCoroutine(CloseBigHouseInfoViewThread(1));
        }

        IEnumerator CloseBigHouseInfoViewThread(float _time)
        {
            yield return new WaitForSeconds(_time);
            PelteVio.GalbevelUIManager.Instance.DestoryUI("BigHouseInfoView", 0);
        }

        /// <summary>
        /// 显示户型信息，按理说有闭包可以，还有可以不用坐标判定，直接是小块点击就可以直接
        /// 从自己中复制出来啊！
        /// </summary>
        /// <param name="m_pBriefHouseViewObj"></param>
        /// <param name="_data"></param>
        public void DisplayBigHouseInfoView(GameObject m_pBriefHouseViewObj, HouseBaseData _data)
        {
            // Stopping coroutines cancels a pending delayed close, so moving from one item to
            // another within that second keeps the panel.
            StopAllCoroutines();

            mBriefHouseInfoRectTransform
                = m_pBriefHouseViewObj.GetComponent<RectTransform>();

            if (mBriefHouseInfoRectTransform == null)
            {
                return;
            }
             
            GameObject _pBigHouseInfoObj
                = PelteVio.GalbevelUIManager.Instance.LoadUI("BigHouseInfoView", m_pCanvasRectTransform.gameObject.transform);

            _pBigHouseInfoObj.SetActive(true);


            BigHouseInfoView viewComponent = _pBigHouseInfoObj.GetComponent<BigHouseInfoView>();
            // Without a BigHouseInfoView component, the loaded panel is hidden and left
            // unpositioned.
            if (viewComponent == null)
            {
                Debuger.Log("BigHouseInfoView is Null!");
                _pBigHouseInfoObj.SetActive(false);
                return;
            }
            viewComponent.SetData(_data);

            SetLocalPosition(_pBigHouseInfoObj);
        }

        /// <summary>
        /// 模拟PopupMenu，计算菜单显示坐标的的方法去除上下的隔断。
        /// 本来是要和BriefHouseInfoViewObj进行分离的，但是没有分离成功。目前是一起显示和一起关闭
        /// 分离之后还可以加其他的东西！
        /// 这种方式和PopupMenu在ActionLocationManager中有坐标降低，
        /// </summary>
        /// <param name="m_pPlaceInfoObj"></param>
        public void SetLocalPosition(GameObject m_pPlaceInfoObj)
        {
            m_pBigHouseInfoRectTransform = m_pPlaceInfoObj.GetComponent<RectTransform>();

            if (m_pBigHouseInfoRectTransform == null)
            {
                return;
            }

            StopAllCoroutines();

            //计算画布大小
            mCanvasVec = m_pCanvasRectTransform.sizeDelta;

            mPinObjVec = mBriefHouseInfoRectTransform.sizeDelta;
            Debuger.Log("mPinObjVec: " + mPinObjVec.ToString());

            //计算坐标，由于这个标记本身有一个缩放设定，所以需要统一使用绝对设定。
            mPinPosition =
                mBriefHouseInfoRectTransform.localPosition
                + mBriefHouseInfoRectTransform.parent.localPosition;
            
            //计算自身大小
            mSelfVec = m_pBigHouseInfoRectTransform.sizeDelta;


            //计算需要显示的新位置
            //1先降临到图钉下面
            m_pPlaceInfoObj.transform.SetParent(mBriefHouseInfoRectTransform.gameObject.transform, false);
            // Placed first under the brief item, the panel sits to its right, 6 units past the
            // item's width from its origin.
            m_pPlaceInfoObj.transform.localPosition = new Vector3(mPinObjVec.x + 6, 0, 0);

            //2把位置相对固定表达出来
            m_pPlaceInfoObj.transform.SetParent(UIManager.instance.m_pMainCanvas.transform, true);
            // The reparent above keeps the world position, so this y is the panel's vertical
            // position expressed in the main canvas.
            float _final = m_pPlaceInfoObj.transform.localPosition.y;

            Debuger.Log("_final : " + _final);

            //3计算上下左右的隔断

            float tempx = m_pPlaceInfoObj.transform.localPosition.x;

            Debuger.Log(" -mCanvasVec.y+mSelfVec.y" + (-mCanvasVec.y) + mSelfVec.y);
            Debuger.Log("mCanvasVec:" + mCanvasVec.ToString());
            Debuger.Log("mSelfVec: " + mSelfVec.ToString());

            // x is fixed against the canvas's left edge whatever the pin position: for a canvas
            // 1920 wide, -960 + 250 + 15 = -695.
            tempx = -mCanvasVec.x* 0.5f+ 250 + 15;
            // y is clamped between half the canvas height and that bottom bound plus the panel's
            // height. For canvas height 1080 and panel height 400 the range is -140 to 540, so 600
            // becomes 540, -300 becomes -140 and 100 stays.
            if (_final > mCanvasVec.y * 0.5)
            {
                m_pPlaceInfoObj.transform.localPosition = new Vector3(tempx, mCanvasVec.y * 0.5f, 0);
            }
            else if (_final < -mCanvasVec.y * 0.5 + mSelfVec.y)
            {       
                m_pPlaceInfoObj.transform.localPosition = new Vector3(tempx, -mCanvasVec.y * 0.5f + mSelfVec.y, 0);          
            }
            else
            {
                m_pPlaceInfoObj.transform.localPosition = new Vector3(tempx, m_pPlaceInfoObj.transform.localPosition.y, 0);
            }

            Debuger.Log("最终的框的位置：" + m_pPlaceInfoObj.transform.localPosition.ToString());

        }
    }
}
