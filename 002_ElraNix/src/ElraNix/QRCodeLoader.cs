/*
 * Downloads a QR code image over HTTP with BestHTTP, shows it in a UI Image and reports progress
 * through the public loadState. loadImage checks the object and inputs, clears the sprite and
 * starts loadQRImageThread, which builds the address with UrlManager.GetQRCodeUrl, waits for the
 * request and maps its final state onto loadState. A successful download becomes the sprite; a
 * failed response or undecodable data shows the imageloaderror sprite from Resources. OnEnter and
 * OnExit show and hide the image's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System;
using ElraNix;
using BestHTTP;
using ElraNix.DataNotConfuser;
using DG.Tweening;

namespace ElraNix
{
    public class QRCodeLoader : MonoBehaviour
    {
        [SerializeField]
        private Image image;
        public LoadingState loadState;
        /// <summary>
        /// Both timeouts are in seconds and become TimeSpans when the request is built.
        /// </summary>
        private float request_timeout = 60f;
        private float connect_timeout = 60f;

        public virtual void loadImage(string _id, string _type)
        {
            // Unity cannot start a coroutine on an inactive GameObject, so the call returns with
            // loadState unchanged.
            if(!this.gameObject.activeInHierarchy)
            {
                return;
            }
            if (image == null)
            {
                loadState = LoadingState.LoadWithError;
                return;
            }
            image.sprite = null;
            // _id is tested for null and _type for being empty; either case shows the error sprite
            // and returns without touching loadState.
            if (_id == null || _type.Equals(string.Empty))
            {
                image.sprite = Resources.Load<Sprite>("imageloaderror");
                Debuger.Log("LoadImage is null!");
                return;

            }
            loadState = LoadingState.Loading;
            StartCoroutine(loadQRImageThread(_id, _type));
        }

        public virtual IEnumerator loadQRImageThread(string _id, string _type)
        {
            string _url = UrlManager.GetQRCodeUrl(_id, _type);
            if (!Uri.IsWellFormedUriString(_url, UriKind.Absolute))
            {
            }
            var request = new HTTPRequest(new Uri(_url));
            request.Timeout = TimeSpan.FromSeconds(request_timeout);
            request.ConnectTimeout = TimeSpan.FromSeconds(connect_timeout);
            request.DisableCache = false;
            request.Send();

            // HTTPRequest is enumerable, so yielding on it suspends this coroutine until the
            // request reaches one of the states handled below.
            yield return StartCoroutine(request);

            var response = request.Response;

            switch (request.State)
            {
                case HTTPRequestStates.Finished:
                    if (response.IsSuccess)
                    {
                        Texture2D tex = response.DataAsTexture2D;
                        if (tex == null)
                        {
                            loadState = LoadingState.LoadWithError;
                            image.sprite = Resources.Load<Sprite>("imageloaderror");
                        }
                        else
                        {
                            image.type = Image.Type.Simple;
                            // The sprite spans the whole texture: a 200×200 download gives
                            // Rect(0,0,200,200), with the pivot at the bottom-left corner.
                            image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                            loadState = LoadingState.Loaded;
                        }
                    }
                    else
                    {
                        image.sprite = Resources.Load<Sprite>("imageloaderror");
                        Debuger.Log("Load Image Error, Url: " + _url);
                        loadState = LoadingState.LoadWithError;
                    }
                    break;

                // These failure states only set LoadWithError and log; the sprite stays null as
                // cleared in loadImage.
                case HTTPRequestStates.Error:
                    loadState = LoadingState.LoadWithError;
                    Debuger.LogError("Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception"));
                    break;

                case HTTPRequestStates.Aborted:
                    loadState = LoadingState.LoadWithError;
                    Debuger.LogWarning("Request Aborted!, Load: " + _url);
                    break;

                case HTTPRequestStates.ConnectionTimedOut:
                    loadState = LoadingState.LoadWithError;
                    Debuger.LogError("Connection Timed Out!, Load: " + _url);
                    break;

                case HTTPRequestStates.TimedOut:
                    loadState = LoadingState.LoadWithError;
                    Debuger.LogError("Processing the request Timed Out!, Load: " + _url);
                    break;
            }
            yield return null;
        }


        public void OnEnter()
        {
            Debuger.Log("OnHover OnEnter!!!");
            image.gameObject.SetActive(true);
        }
        public void OnExit()
        {
            image.gameObject.SetActive(false);
        }
    }
}
