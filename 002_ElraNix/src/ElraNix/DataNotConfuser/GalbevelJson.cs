using LitJson;

namespace ElraNix.DataNotConfuser
{
    /// <summary>
    /// 读取JsonData的字段
    /// </summary>
    public static class GalbevelJson
    {
        /// <summary>
        /// The value of _key as text (a number or a bool as its text), or null when _json_data is
        /// no object, has no such key, or the value is null.
        /// </summary>
        public static string getJsonData(JsonData _json_data, string _key)
        {
            if (_json_data == null || !_json_data.IsObject || !_json_data.Keys.Contains(_key))
            {
                return null;
            }
            JsonData _value = _json_data[_key];
            if (_value == null)
            {
                return null;
            }
            if (_value.IsString)
            {
                return (string)_value;
            }
            return _value.ToString();
        }

        /// <summary>
        /// True for a JSON true, a number other than 0, or the text "true" or "1"; false for
        /// anything else, a missing key included.
        /// </summary>
        public static bool getBoolJsonData(JsonData _json_data, string _key)
        {
            if (_json_data == null || !_json_data.IsObject || !_json_data.Keys.Contains(_key))
            {
                return false;
            }
            JsonData _value = _json_data[_key];
            if (_value == null)
            {
                return false;
            }
            if (_value.IsBoolean)
            {
                return (bool)_value;
            }
            if (_value.IsInt)
            {
                return (int)_value != 0;
            }
            if (_value.IsLong)
            {
                return (long)_value != 0;
            }
            if (_value.IsDouble)
            {
                return (double)_value != 0;
            }
            if (_value.IsString)
            {
                string _text = ((string)_value).Trim();
                return _text.Equals("1") || _text.Equals("true", System.StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
    }
}
