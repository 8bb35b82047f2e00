/*
 * Reads only the status code and message of a JSON server reply.
 */
using UnityEngine;
using LitJson;

namespace ElraNix.DataNotConfuser
{
    public class PreUIData
    {
        public string code;
        public string message;
    }
}
