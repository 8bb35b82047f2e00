// Stand-in for the BestHTTP plugin's HTTPRequest: fields, send through the engine's shared transport, states, timeouts, abort, streaming, coroutine yield.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using BestHTTP.Caching;
using BestHTTP.Cookies;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Post }

    /// <summary>Ordered: everything from Finished on is a final state.</summary>
    public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// One HTTP request. Send() starts it on the engine's transport; the result is handed to the main thread at the start of
    /// the next frame, where State and Response are set and Callback runs. Yielded in a coroutine it waits until it ends.
    /// </summary>
    public sealed class HTTPRequest : IEnumerator, IDisposable
    {
        /// <summary>Streamed bytes handed to the callback per frame (at least one fragment), as a download arrives in parts.</summary>
        const int StreamedBytesPerFrame = 64 * 1024;

        readonly List<HTTPFieldData> fields = new List<HTTPFieldData>();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Queue<byte[]> unsentFragments = new Queue<byte[]>();
        TaskCompletionSource<bool> abortSignal;
        volatile HTTPRequestStates state = HTTPRequestStates.Initial;
        bool callbackDone;

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        public OnUploadProgressDelegate OnUploadProgress;

        public HTTPRequestStates State { get { return state; } private set { state = value; } }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public object Tag { get; set; }

        /// <summary>Time for the whole request, from the send to the last byte; taken from HTTPManager.RequestTimeout.</summary>
        public TimeSpan Timeout { get; set; }
        /// <summary>Kept for the callers; the shared transport shows no separate connect phase to time.</summary>
        public TimeSpan ConnectTimeout { get; set; }
        public bool DisableCache { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            if (uri == null) throw new ArgumentNullException("uri");
            this.uri = uri;
            method = methodType;
            this.callback = callback;
            Timeout = HTTPManager.RequestTimeout;
            ConnectTimeout = HTTPManager.ConnectTimeout;
            DisableCache = HTTPManager.IsCachingDisabled;
            StreamFragmentSize = 4 * 1024;
        }

        // ---- fields ----
        public void AddField(string fieldName, string value) { fields.Add(new HTTPFieldData { Name = fieldName, Text = value ?? "" }); }

        public void AddBinaryData(string fieldName, byte[] content, string fileName)
        {
            fields.Add(new HTTPFieldData { Name = fieldName, Binary = content ?? new byte[0], FileName = fileName ?? fieldName, MimeType = "application/octet-stream" });
        }

        /// <summary>Asks for the bytes from firstBytePos to the end (a resumed download).</summary>
        public void SetRangeHeader(int firstBytePos) { headers["Range"] = "bytes=" + firstBytePos + "-"; }

        // ---- sending ----
        public HTTPRequest Send()
        {
            if (State == HTTPRequestStates.Processing) return this;
            State = HTTPRequestStates.Processing;
            Response = null; Exception = null; callbackDone = false; unsentFragments.Clear();
            abortSignal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            string contentType;
            byte[] body = HTTPFieldData.Encode(fields, out contentType);
            var sendHeaders = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            string cookies = CookieJar.HeaderFor(uri);
            if (!string.IsNullOrEmpty(cookies)) sendHeaders["Cookie"] = cookies;

            // Only whole GET answers go through the cache; a fresh entry is answered without the network.
            bool useCache = method == HTTPMethods.Get && !DisableCache && !HTTPManager.IsCachingDisabled && !UseStreaming && !sendHeaders.ContainsKey("Range");
            HTTPCacheService.Entry cached = useCache ? HTTPCacheService.Load(uri) : null;
            bool fresh = cached != null && cached.IsFresh;
            Task<WebResult> transport;
            if (fresh) transport = Task.FromResult(cached.ToResult());
            else
            {
                if (cached != null) cached.AddValidators(sendHeaders);
                transport = HTTPManager.Transport(uri, method == HTTPMethods.Post ? "POST" : "GET", body, contentType, sendHeaders);
            }

            double ms = Math.Min(Math.Max(Timeout.TotalMilliseconds, 0), int.MaxValue - 1);
            var ended = Task.WhenAny(transport, Task.Delay(TimeSpan.FromMilliseconds(ms)), abortSignal.Task);
            var abort = abortSignal;
            HeadlessPlayer.Track(ended, () => Finish(transport, abort, cached, fresh, useCache, body));
            return this;
        }

        /// <summary>On the main thread once the transport answered, the time ran out or the request was aborted.</summary>
        void Finish(Task<WebResult> transport, TaskCompletionSource<bool> abort, HTTPCacheService.Entry cached, bool fresh, bool useCache, byte[] body)
        {
            if (abort != abortSignal || callbackDone) return;
            if (abort.Task.IsCompleted) { End(HTTPRequestStates.Aborted, null); return; }
            if (!transport.IsCompleted) { End(HTTPRequestStates.TimedOut, null); return; }

            var r = transport.Result;
            if (r.status == 0)
            {
                // The transport names a timeout of its own client this way; anything else is a failed exchange.
                if (r.error == "Request timeout") { End(HTTPRequestStates.TimedOut, null); return; }
                Exception = new Exception(r.error ?? "Request failed");
                End(HTTPRequestStates.Error, null);
                return;
            }
            if (!fresh) CookieJar.Store(uri, r);
            bool fromCache = fresh;
            if (cached != null && !fresh && r.status == 304)
            {
                HTTPCacheService.Refresh(uri, cached, r);
                r = cached.ToResult(); fromCache = true;
            }
            else if (useCache && !fresh) HTTPCacheService.Store(uri, r);

            if (body != null && body.Length > 0 && OnUploadProgress != null && !fromCache)
                try { OnUploadProgress(this, body.Length, body.Length); } catch (Exception e) { Debug.LogException(e); }

            var response = new HTTPResponse(r, fromCache, UseStreaming);
            if (UseStreaming && response.IsSuccess)
            {
                int size = Math.Max(1, StreamFragmentSize);
                for (int i = 0; i < r.data.Length; i += size)
                {
                    var fragment = new byte[Math.Min(size, r.data.Length - i)];
                    Buffer.BlockCopy(r.data, i, fragment, 0, fragment.Length);
                    unsentFragments.Enqueue(fragment);
                }
                Response = response;
                DeliverFragments(abort);
                return;
            }
            End(HTTPRequestStates.Finished, response);
        }

        /// <summary>Hands the next part of a streamed download to the callback: Processing while more follows, Finished with the last part.</summary>
        void DeliverFragments(TaskCompletionSource<bool> abort)
        {
            if (abort != abortSignal || callbackDone) return;
            if (abort.Task.IsCompleted) { End(HTTPRequestStates.Aborted, null); return; }
            int perFrame = Math.Max(1, StreamedBytesPerFrame / Math.Max(1, StreamFragmentSize));
            var batch = new List<byte[]>();
            while (unsentFragments.Count > 0 && batch.Count < perFrame) batch.Add(unsentFragments.Dequeue());
            Response.AddFragments(batch);
            if (unsentFragments.Count == 0)
            {
                Response.IsStreamingFinished = true;
                End(HTTPRequestStates.Finished, Response);
                return;
            }
            State = HTTPRequestStates.Processing;
            RunCallback(Response);
            HeadlessPlayer.Track(Task.CompletedTask, () => DeliverFragments(abort));
        }

        void End(HTTPRequestStates final, HTTPResponse response)
        {
            callbackDone = true;
            Response = response;
            State = final;
            RunCallback(response);
        }

        void RunCallback(HTTPResponse response)
        {
            if (callback == null) return;
            try { callback(this, response); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Stops the request: State turns Aborted at once, and the callback runs with no response in the next frame.</summary>
        public void Abort()
        {
            if (State >= HTTPRequestStates.Finished) return;
            State = HTTPRequestStates.Aborted;
            if (abortSignal != null) abortSignal.TrySetResult(true);
        }

        /// <summary>Drops the streamed parts not yet handed out; the response stays readable.</summary>
        public void Dispose() { unsentFragments.Clear(); }

        // ---- yielded in a coroutine: keeps waiting while the request has not ended ----
        public object Current { get { return null; } }
        public bool MoveNext() { return State < HTTPRequestStates.Finished; }
        public void Reset() { }
    }
}
