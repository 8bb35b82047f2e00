/*
 * Response holding a code, a message and the id of a created house.
 */
namespace ElraNix.DataNotConfuser
{
    public class CreateEmptyHouseData
    {
        public string code;
        public string message;
        public HouseId data;
    }

    public class HouseId
    {
        public string house_id;
    }
}
