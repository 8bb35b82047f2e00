// Stand-in for the BestHTTP plugin's cookie store (BestHTTP.Cookies): keeps Set-Cookie answers and sends them back on later requests.
using System;
using System.Net;
using UnityEngine;

namespace BestHTTP.Cookies
{
    public static class CookieJar
    {
        static CookieContainer cookies = new CookieContainer();

        /// <summary>Forgets every cookie.</summary>
        public static void Clear() { cookies = new CookieContainer(); }

        static bool IsWeb(Uri uri) { return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps; }

        internal static string HeaderFor(Uri uri) { return IsWeb(uri) ? cookies.GetCookieHeader(uri) : null; }

        internal static void Store(Uri uri, WebResult r)
        {
            string set;
            if (!IsWeb(uri) || !r.headers.TryGetValue("Set-Cookie", out set) || string.IsNullOrEmpty(set)) return;
            try { cookies.SetCookies(uri, set); }
            catch (CookieException e) { Debug.LogWarning("BestHTTP: bad cookie from " + uri.Host + ": " + e.Message); }
        }
    }
}
