/*
 * Version check response: data gives the version name, number, content text, URL and publish time,
 * all as strings.
 */
namespace ElraNix.DataNotConfuser
{
    public class UpdateVersionData
    {
        public string code;
        public string message;
        public UpdateVersionDataStruct data;
    }

    public class UpdateVersionDataStruct
    {
        public string version_name;
        public string version_number;
        public string content;
        public string url;
        public string publish_time;
    }
}
