// Stand-in for the BestHTTP plugin's form fields (BestHTTP.Forms): url-encoded for text only, multipart/form-data once binary data is added.
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP.Forms
{
    /// <summary>One field added by AddField (Text) or AddBinaryData (Binary, FileName, MimeType).</summary>
    public sealed class HTTPFieldData
    {
        public string Name;
        public string Text;
        public byte[] Binary;
        public string FileName;
        public string MimeType;

        /// <summary>The request body and its Content-Type, built as Unity's WWWForm does; null when there are no fields.</summary>
        internal static byte[] Encode(List<HTTPFieldData> fields, out string contentType)
        {
            contentType = null;
            if (fields.Count == 0) return null;
            var form = new WWWForm();
            foreach (var f in fields)
                if (f.Binary != null) form.AddBinaryData(f.Name, f.Binary, f.FileName, f.MimeType);
                else form.AddField(f.Name, f.Text);
            contentType = form.headers["Content-Type"];
            return form.data;
        }
    }
}
