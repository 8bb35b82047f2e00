/*
 * Shows product categories as labels spread over a main container and a set of overflow
 * containers. LoadCatagoryData fetches the category tree through an authenticated POST and hands
 * it to setUIData. setUIData stores the tree and builds the type buttons through
 * m_ClassifyTypeManager; once loaded, later calls only reload the first type. DisplayByCateName
 * and DisplayByCateId find a category and pass its cat_id list to DisplayAdaptiveLabels, which
 * fills the main container and, if it overflows, the rest containers behind the display-more
 * toggle. The static instance set in Awake lets HideDisplayMore be called from other code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using BestHTTP;
using ElraNix.LabelList;
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    public class ProductCategoryUI : UIInterface
    {
        public AdaptiveLabelContainer m_AdptLabelContainer;
        /// <summary>
        /// Overflow containers, filled in list order only when the main container cannot take every
        /// cate; any left over after the last one needed stay hidden.
        /// </summary>
        public List<AdaptiveLabelContainer> m_RestContainerList;
        public Button m_DisplayMoreContainer;
        /// <summary>
        /// Panel holding the overflow containers; the display-more button toggles it, and every new
        /// display hides it again.
        /// </summary>
        public GameObject m_DisplayMoreObject;
        public static ProductCategoryUI instance;
        public ProductCategoryData m_ProductCategoryData;
        [SerializeField]
        private ClassifyTypeManager m_ClassifyTypeManager;

        /// <summary>
        /// Becomes Loaded only after a response with a non-empty category list, so an empty or
        /// failed load lets the next LoadCatagoryData call request again.
        /// </summary>
        LoadingState m_LoadingState;
        //====================================
        public ProductCategoryUI()
        {

        }

        public void Awake()
        {
            instance = this;
        }

        void Start()
        {
            m_DisplayMoreContainer.onClick.AddListener(OnClickDisplayMore);
        }

        void OnClickDisplayMore()
        {
            // Flips the panel's active state, so each click opens or closes it.
            if (m_DisplayMoreObject.activeSelf)
            {
                m_DisplayMoreObject.SetActive(false);
            }
            else
                m_DisplayMoreObject.SetActive(true);
        }
        public static void HideDisplayMore()
        {
            // Does nothing before an instance has run Awake.
            if (instance != null)
                instance.m_DisplayMoreObject.SetActive(false);
        }
        public void LoadCatagoryData()
        {
            // The first call, or any call after an empty or failed load, fetches from the server;
            // once loaded, only the first type is reloaded from the stored data.
            if (m_LoadingState != LoadingState.Loaded)
            {
                StartCoroutine(LoadProductCategoryUIThread());
            }
            else
                ReloadFirstType();
        }
        public override void setUIData(UIData _data)
        {
            // Any other data type is ignored.
            if (_data is ProductCategoryData)
            {
                setProductCategoryData(_data as ProductCategoryData);
            }
        }


        public void setProductCategoryData(ProductCategoryData _data)
        {
            m_ProductCategoryData = _data;
            // The buttons are built from the stored data, so it must be assigned first.
            m_ClassifyTypeManager.InitClassifyButtons(m_ProductCategoryData);
        }
        public void ReloadFirstType()
        {
            m_ClassifyTypeManager.ReloadFirstType();
        }
        public void DisplayByCateName(string _name)
        {
            // Nothing is shown before data arrives; with no matching name the labels stay as they
            // were, and only the first match is used.
            if (m_ProductCategoryData == null)
                return;
            int count = m_ProductCategoryData.data.list.Count;
            for (int i=0; i<count; i++)
            {
                if (m_ProductCategoryData.data.list[i].name.Equals(_name))
                {
                    DisplayAdaptiveLabels(m_ProductCategoryData.data.list[i].cat_id);
                    break;
                }
            }
        }

        public void DisplayByCateId(string _id)
        {
            if (m_ProductCategoryData == null)
                return;
            int count = m_ProductCategoryData.data.list.Count;
            for (int i = 0; i < count; i++)
            {
                if (m_ProductCategoryData.data.list[i].id.Equals(_id))
                {
                    DisplayAdaptiveLabels(m_ProductCategoryData.data.list[i].cat_id);
                    break;
                }
            }
        }

        public void DisplayAdaptiveLabels(List<MinimumCate> _cate_list)
        {
            m_DisplayMoreObject.SetActive(false);
            int count = _cate_list.Count;

            int index = 0;
            // The main container is cleared and shown and the more-button hidden before filling,
            // so a short list keeps no labels from a previous category.
            m_AdptLabelContainer.gameObject.SetActive(true);

            m_AdptLabelContainer.HideAllLabel();

            m_DisplayMoreContainer.gameObject.SetActive(false);
            for (; index < count; index++)
            {
                // A false return stops the loop with index still on that cate, so the next
                // container starts from it. Example: with ten cates, the main container takes four
                // and returns false at index 4.
                if (m_AdptLabelContainer.AddMinimumCate(_cate_list[index]))
                {
                    continue;
                }
                else
                {
                    break;
                }
            }

            // Every cate fitted, so the more-button stays hidden and the overflow containers are
            // not touched.
            if (index >= count)
            {
                m_DisplayMoreContainer.gameObject.SetActive(false);
                return;
            }
            else
                m_DisplayMoreContainer.gameObject.SetActive(true);
            // All overflow containers are cleared and hidden first, so only the ones filled below
            // become visible.
            int prefab_count = m_RestContainerList.Count;
            for (int rest_ind = 0; rest_ind < prefab_count; rest_ind++)
            {
                m_RestContainerList[rest_ind].HideAllLabel();
                m_RestContainerList[rest_ind].gameObject.SetActive(false);
            }
            for (int rest_ind = 0; rest_ind < prefab_count; rest_ind++)
            {
                // Stops once every cate is placed, leaving the remaining containers hidden.
                // Continuing the example: container 0 takes indices 4 to 7 and fails on 8,
                // container 1 takes 8 and 9, and the loop returns at container 2.
                if (index >= count)
                {
                    return;
                }
                m_RestContainerList[rest_ind].gameObject.SetActive(true);
                for (; index < count; index++)
                {
                    if (m_RestContainerList[rest_ind].AddMinimumCate(_cate_list[index]))
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        IEnumerator LoadProductCategoryUIThread()
        {
            // Sends the login token and user id from LoginUI.userData as form fields; yielding on
            // the request waits until BestHTTP has finished it.
            HTTPRequest request = new HTTPRequest(new System.Uri(UrlManager.GetFunitureCategoryUrl()), HTTPMethods.Post);
            request.AddField("token", LoginUI.userData.data.token);
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.Send();
            yield return StartCoroutine(request);
            // A request with no response (a network failure) gives a null result.
            string result = request.Response != null ? request.Response.DataAsText : null;
            Debuger.Log("ProductCategory resutl =》" + result);
            if (result != null)
            {
                try
                {
                    // The response is parsed first only for its code, then parsed again into the
                    // full type when the code is 1001.
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    if (predata.code.Equals("1000"))
                    {
                    }
                    else if (predata.code.Equals("1001"))
                    {
                        try
                        {
                            ProductCategoryData data = JsonMapper.ToObject<ProductCategoryData>(result);

                            // A 1001 response with null data changes nothing; a non-empty list
                            // marks the state Loaded, while an empty one is still applied but
                            // leaves the state open for a reload.
                            if (data.data != null)
                            {
                                int len = data.data.list.Count;
                                if (len != 0)
                                {
                                    m_LoadingState = LoadingState.Loaded;
                                }
                                setUIData(data);
                            }
                        }
                        catch (System.Exception e)
                        {
                            Debuger.Log(e.ToString());
                        }


                    }
                    else if (predata.code.Equals("1002"))
                    {
                        Debuger.LogError("操作失败！");
                    }
                    else
                    {
                        // Any code other than the three handled above sends the user back to log
                        // in with this message.
                        StaticFunction.ReLogIn("Oops, 帐号在别处登录，请重新登录！");
                    }
                }
                catch (System.Exception e)
                {
                    // Failures in the first parse or in the code checks are only logged, and the
                    // coroutine then ends without applying anything.
                    Debuger.Log(e.ToString());
                }
            }
            yield return null;
        }
    }
}
