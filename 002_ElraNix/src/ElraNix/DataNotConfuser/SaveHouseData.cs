/*
 * Save-house response: the PreUIData base plus the saved id and type.
 */
namespace ElraNix.DataNotConfuser
{
    public class SaveHouseData : PreUIData
    {
        public ResponseSaveHouseData data;
    }

    public class ResponseSaveHouseData
    {
        public string id;
        public string type;
    }
}
