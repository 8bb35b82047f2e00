/*
 * Applies global HTTP client settings when the component wakes: 8-second connect and request
 * timeouts, response caching left on, and at most six parallel connections to one server.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using BestHTTP;
using BestHTTP.Forms;
using BestHTTP.Cookies;
using BestHTTP.JSON;
using BestHTTP.Caching;

namespace ElraNix
{
    public class BestHTTPLoader : MonoBehaviour
    {
        private bool allDownloadFromLocalCache = true;


        private void bestHttpConfig()
        {
            //http://benedicht.github.io/BestHTTP/HTTPManager.html
            HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(8);
            HTTPManager.IsCachingDisabled = false;
            HTTPManager.MaxConnectionPerServer = 6;
            HTTPManager.RequestTimeout = TimeSpan.FromSeconds(8);
        }

        /// <summary>
        /// The HTTPManager settings are static, so setting them in Awake puts them in place before
        /// Start methods in the same scene send requests.
        /// </summary>
        public void Awake()
        {
            bestHttpConfig();
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
