/*
 * Keeps the HouseMessage passed to setData on the model object; data of any other type is ignored
 * without a message and leaves the earlier value in place.
 */
using ElraNix.DataNotConfuser;

namespace ElraNix
{
    /// <summary>
    /// 房源的核心处理类，挂在Loader的模型Model物体上
    /// </summary>
    public class HouseBehaviour : GalbevelBehaviour
    {
        private DataNotConfuser.HouseMessage houseData;

        public override void setData(DataNotConfuser.UIData _data)
        {
            if (_data is DataNotConfuser.HouseMessage)
            {
                houseData = _data as DataNotConfuser.HouseMessage;
            }
        }
    }
}
