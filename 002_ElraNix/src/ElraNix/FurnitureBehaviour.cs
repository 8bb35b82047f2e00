/*
 * Binds furniture data to an object: only a ProductBaseData is kept, and the object is always
 * placed on the ground.
 */
namespace ElraNix
{
    /// <summary>
    /// 家具的核心处理类，挂在Game物体上
    /// </summary>
    public class FurnitureBehaviour : ProductBehaviour
    {
        //家具的基础信息只有，名字
        private DataNotConfuser.ProductBaseData productBaseData;

        /// <summary>
        /// The base setData is not called, so productData stays unset, and any other data type
        /// changes nothing.
        /// </summary>
        public override void setData(DataNotConfuser.UIData _data)
        {
            if (_data is DataNotConfuser.ProductBaseData)
            {
                productBaseData = _data as DataNotConfuser.ProductBaseData;

                //所有的产品只能放在地上
                placePosition = DataNotConfuser.PlacePosition.Ground;
                
            }
        }
    }
}
