/*
 * Draws one row of the effect-image list and handles its hover controls and delete. SetData keeps
 * the row's RightEffectImageData, loads the image from a local file path, and hides the delete
 * button, set-cover button and outline. OnPointerEnter shows these, and OnPointerExit hides them
 * again. A delete awaits APIConnection's removal request and branches on the returned code: 1001
 * removes the row from ImageList and the entry from HouseDesignManager's dictionary, 1003 reports
 * that the cover image cannot be deleted, and any other code reports a failure.
 */
using UnityEngine;
using System.Collections;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using ElraNix.ImageList;
using ElraNix.DataNotConfuser;
using MaterialUI;

namespace ElraNix.ImageList
{

    public class RightImageView : BaseImageView
    {
        [SerializeField]
        private Button mSetAsCoverImageButton;
        [SerializeField]
        private Button mDeleteButton;

        [SerializeField]
        private ImageLoader mImageLoader;

        [SerializeField]
        private string mImageId;

        [SerializeField]
        private Outline mOutLine;
        /// <summary>
        /// Null until SetData receives a RightEffectImageData; both button handlers read its id or
        /// url.
        /// </summary>
        private RightEffectImageData mRightEffectImageData;

        void Start()
        {
            mDeleteButton.onClick.AddListener(OnClickRemoveImage);
            mSetAsCoverImageButton.onClick.AddListener(SetCoverImage);
        }

        public override void SetData(BaseImageData _data)
        {

            // The base data is always set; for any other data type, the row's image and controls
            // are left as they were.
            base.SetData(_data);
            if (_data is RightEffectImageData)
            {
                mRightEffectImageData = _data as RightEffectImageData;

                gameObject.SetActive(true);
                mImageLoader.loadImage("file://" + (_data as RightEffectImageData).url);


                // Hover controls start hidden, so a reused row never keeps a previous row's hover
                // state.
                this.mDeleteButton.gameObject.SetActive(false);
                this.mSetAsCoverImageButton.gameObject.SetActive(false);
                this.mOutLine.enabled = false;
            }
        }
        public void OnPointerExit()  //触发Poniter事件
        {
            this.mDeleteButton.gameObject.SetActive(false);
            this.mSetAsCoverImageButton.gameObject.SetActive(false);
            this.mOutLine.enabled = false;
        }

        public void OnPointerEnter()  //触发Poniter事件
        {
            this.mDeleteButton.gameObject.SetActive(true);
            this.mSetAsCoverImageButton.gameObject.SetActive(true);
            this.mOutLine.enabled = true;
        }

        void OnClickRemoveImage()
        {
            // Uses the server id, not the url that keys the local dictionary.
            RemoveEffectImage(mRightEffectImageData.id);
        }

        //设为封面图
        void SetCoverImage()
        {
            // Runs the API coroutine on this row; no result is checked here.
            StartCoroutine(APIConnection.instance.SetCoverImage(mRightEffectImageData.id));
        }



        /// <summary>
        /// 删除效果和
        /// </summary>
        /// <param name="_effect_id"></param>
        public void RemoveEffectImage(string _effect_id)
        {
            StartCoroutine(RemoveEffectImageThread(_effect_id));
        }

        IEnumerator RemoveEffectImageThread(string _effect_id)
        {
            // Filled in by the API coroutine and read only after it finishes.
            PreUIData _preUIData = new PreUIData();
            yield return StartCoroutine(APIConnection.instance.RemoveEffectImageThread(_effect_id, _preUIData));
            //根据_preUIData 展示删除效果图是否成功
            if (_preUIData.code.Equals("1001"))
            {
                SnackbarManager.Show("删除效果图成功", 0.5f, new Color(0f, 0f, 0f, 1f), new Color(255f, 255f, 255f, 255f), 18, string.Empty, () => {
                    Debuger.Log("Action clicked");
                });
                //删除成功之后也需要删除本地的记录和删除界面展示

                if (ImageList.Instance != null)
                {
                    // Called before the dictionary entry is removed below; ImageList's 0.1 s
                    // delayed rebuild then no longer sees it.
                    ImageList.Instance.RemoveImageData(mRightEffectImageData);
                }
                //移除对应的图片数据
                if (HouseDesignManager.instance != null && HouseDesignManager.instance.m_EffectImage_Dict != null && HouseDesignManager.instance.m_EffectImage_Dict.Count > 0)
                {
                    // The local dictionary is keyed by image url, matching how ImageList maps key
                    // to url.
                    if (HouseDesignManager.instance.m_EffectImage_Dict.ContainsKey(mRightEffectImageData.url))
                    {
                        HouseDesignManager.instance.m_EffectImage_Dict.Remove(mRightEffectImageData.url);
                    }
                }
            }
            else if (_preUIData.code.Equals("1003"))
            {
                // Code 1003: the image is the cover and cannot be deleted; nothing local changes.
                SnackbarManager.Show("Oops,封面图片不能删除哦！", 0.5f, new Color(0f, 0f, 0f, 1f), new Color(255f, 255f, 255f, 255f), 18, string.Empty, () => {
                    Debuger.Log("Action clicked");
                });
            }
            else
            {
                // Any other code is shown as a failed delete, and the row stays.
                SnackbarManager.Show("Oops,图片删除失败！", 0.5f, new Color(0f, 0f, 0f, 1f), new Color(255f, 255f, 255f, 255f), 18, string.Empty, () => {
                    Debuger.Log("Action clicked");
                });
            }
            yield return null;
        }
    }
}
