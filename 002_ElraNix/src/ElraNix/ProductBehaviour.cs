/*
 * Base for ground products: setData keeps a ProductData and copies its placePostion into
 * placePosition, and other data types are ignored. Subclasses such as FurnitureBehaviour set
 * placePosition to Ground instead.
 */
using UnityEngine;


namespace ElraNix
{
    /// <summary>
    /// 所有地上产品的父类
    /// </summary>
    public class ProductBehaviour : GalbevelBehaviour
    {
        public DataNotConfuser.PlacePosition placePosition;

        public Collider placeMeshCollider;

        public DataNotConfuser.ProductData productData;

        public override void setData(DataNotConfuser.UIData _data)
        {
            if (_data is DataNotConfuser.ProductData)
            {
                this.productData = _data as DataNotConfuser.ProductData;
                this.placePosition = (_data as DataNotConfuser.ProductData).placePostion;
            }
        }
    }
}
