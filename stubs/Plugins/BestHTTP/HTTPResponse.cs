// Stand-in for the BestHTTP plugin's HTTPResponse: status, reason, headers, body as bytes/text/texture, and streamed fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public sealed class HTTPResponse
    {
        readonly List<byte[]> fragments = new List<byte[]>();
        string text;
        Texture2D texture;

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        /// <summary>2xx, or 304 Not Modified.</summary>
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
        /// <summary>Header names in lower case, each with its values.</summary>
        public Dictionary<string, List<string>> Headers { get; private set; }
        /// <summary>The body; null when the request was streamed (the body then comes as fragments).</summary>
        public byte[] Data { get; private set; }
        public bool IsStreamingFinished { get; internal set; }
        internal bool IsFromCache { get; private set; }

        internal HTTPResponse(WebResult r, bool fromCache, bool streamed)
        {
            StatusCode = (int)r.status;
            Message = ReasonOf(r);
            Headers = r.headers.ToDictionary(h => h.Key.ToLowerInvariant(), h => new List<string> { h.Value });
            Data = streamed && IsSuccess ? null : r.data;
            IsFromCache = fromCache;
        }

        /// <summary>The transport keeps the server's reason only in its error text (status 400 and up); otherwise the standard phrase.</summary>
        static string ReasonOf(WebResult r)
        {
            string prefix = r.status + " ";
            if (r.error != null && r.error.StartsWith(prefix)) return r.error.Substring(prefix.Length);
            using (var m = new HttpResponseMessage((HttpStatusCode)r.status)) return m.ReasonPhrase ?? "";
        }

        public string DataAsText
        {
            get
            {
                if (Data == null) return null;
                return text ?? (text = Encoding.UTF8.GetString(Data));
            }
        }

        /// <summary>The body decoded as a PNG or JPG image; null when there is no body.</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null) return null;
                if (texture != null) return texture;
                texture = new Texture2D(2, 2);
                texture.LoadImage(Data);
                return texture;
            }
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            if (name == null || !Headers.TryGetValue(name.ToLowerInvariant(), out values) || values.Count == 0) return null;
            return values[0];
        }

        internal void AddFragments(List<byte[]> parts) { fragments.AddRange(parts); }

        /// <summary>The streamed fragments that arrived since the last call (then forgotten); null when none did.</summary>
        public List<byte[]> GetStreamedFragments()
        {
            if (fragments.Count == 0) return null;
            var parts = new List<byte[]>(fragments);
            fragments.Clear();
            return parts;
        }
    }
}
