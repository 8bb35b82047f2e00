// Stand-in for the BestHTTP plugin's HTTPManager: the process-wide defaults (timeouts, caching, connections per server).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        /// <summary>Default ConnectTimeout of new requests.</summary>
        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        /// <summary>Default Timeout of new requests.</summary>
        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);
        /// <summary>When true no request reads or writes the cache.</summary>
        public static bool IsCachingDisabled { get; set; }
        /// <summary>Requests to one host that are in flight at once; later ones wait for a free place.</summary>
        public static byte MaxConnectionPerServer { get; set; } = 4;

        static readonly Dictionary<string, SemaphoreSlim> places = new Dictionary<string, SemaphoreSlim>();

        /// <summary>Runs one exchange on the engine's shared transport, within the per-host limit.</summary>
        internal static async Task<WebResult> Transport(Uri uri, string method, byte[] body, string contentType, IDictionary<string, string> headers)
        {
            int max = Math.Max(1, (int)MaxConnectionPerServer);
            SemaphoreSlim place;
            lock (places)
            {
                string key = uri.Scheme + "://" + uri.Authority + "#" + max;
                if (!places.TryGetValue(key, out place)) places[key] = place = new SemaphoreSlim(max, max);
            }
            await place.WaitAsync().ConfigureAwait(false);
            try { return await WebTransport.Send(method, uri.AbsoluteUri, body, contentType, headers).ConfigureAwait(false); }
            finally { place.Release(); }
        }
    }
}
