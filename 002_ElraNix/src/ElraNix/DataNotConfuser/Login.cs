/*
 * Login response: the data part holds the user's id, name, status, rank, images, token and
 * password, all as strings.
 */
namespace ElraNix.DataNotConfuser
{
    public class LoginData : UIData
    {
        public string code;
        public string message;
        public LoginInBaseData data;
    }

    public class LoginInBaseData : UIData
    {
        public string user_id;
        public string user_name;
        public string status;
        public string user_rank;
        public string headimg;
        public string token;
        public string password;
        public string default_img;
    }
}
