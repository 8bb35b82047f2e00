/*
 * Holds a ProductBaseData for a product object and can fetch it from the server when it is
 * missing; m_LoadingState shows the progress for callers to poll. Data passed to setData marks the
 * state Loaded at once. LoadProductBaseData instead sets Loading and starts a coroutine that posts
 * the product id with the logged-in user's id and token, parses the reply and ends in Loaded or
 * LoadWithError.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using ElraNix.DataNotConfuser;
using LitJson;
using UnityEngine;

namespace ElraNix
{
    /// <summary>
    /// 数据是ProductBaseData的所有对象的基础类，寻求数据不足时候的自动加载
    /// </summary>
    public class ProductBaseDataBehaviour : ProductBehaviour
    {
        public DataNotConfuser.ProductBaseData productBaseData;

        public LoadingState m_LoadingState;

        public override void setData(DataNotConfuser.UIData _data)
        {
            if (_data is DataNotConfuser.ProductBaseData)
            {
                productBaseData = _data as DataNotConfuser.ProductBaseData;

                //所有的产品只能放在地上
                placePosition = DataNotConfuser.PlacePosition.Ground;
                m_LoadingState = LoadingState.Loaded;
            }
            else
            {
                // Unrecognised data leaves the earlier data and state untouched.
                Debuger.LogError("请不要引入不能识别的数据，在ProductBaseDataBehaviour!");
            }
        }

        public void LoadProductBaseData(string _id)
        {
            // Setting the state here means it already reads Loading when this method returns. Each
            // call starts its own request, and the request that finishes last decides the final
            // state.
            m_LoadingState = LoadingState.Loading;
            StartCoroutine(loadProductDetailsDataThread(_id));
        }

        public IEnumerator loadProductDetailsDataThread( string _id)
        {
            m_LoadingState = LoadingState.Loading;

            HTTPRequest request = new HTTPRequest(new System.Uri(UrlManager.GetProductDetailsUrl()), HTTPMethods.Post);           
            request.AddField("user_id", LoginUI.userData.data.user_id);
            request.AddField("token", LoginUI.userData.data.token);
            
            request.AddField("goods_id", _id);


            request.Send();

            // Waiting on the request as a coroutine pauses here until BestHTTP has finished it.
            yield return StartCoroutine(request);

            string result = request.Response != null ? request.Response.DataAsText : null;

            Debuger.Log("resutl =》" + result);
            // A request with no response marks the state LoadWithError.
            if (result != null)
            {
                try
                {
                    PreUIData predata = JsonMapper.ToObject<PreUIData>(result);
                    // Only code "1001" with a non-empty data list counts as success. Any other
                    // reply leaves the state at Loading, and the check below turns that into
                    // LoadWithError.
                    if (predata.code.Equals("1001"))
                    {
                        ProductDetailsData2 product = JsonMapper.ToObject<ProductDetailsData2>(result);
                        if (product.data != null && product.data.Count != 0)
                        {
                            productBaseData = product.data[0].getProductBaseData();
                            // The data then carries the id it was requested with.
                            productBaseData.goods_id = _id;
                            m_LoadingState = LoadingState.Loaded;
                        }
                    }
                    if (m_LoadingState != LoadingState.Loaded)
                    {
                        m_LoadingState = LoadingState.LoadWithError;
                    }
                }
                catch (System.Exception e)
                {
                    // Malformed JSON also ends as LoadWithError.
                    Debuger.Log(e.ToString());
                    m_LoadingState = LoadingState.LoadWithError;
                }
            }
            else
            {
                m_LoadingState = LoadingState.LoadWithError;
            }

            yield return null;
        }
    }
}
