/*
 * Exercises the resumable downloader WWWTask against SlowFileServer, a local HTTP server that
 * serves one in-memory file in 4 KiB pieces with short pauses. The server records each Range start
 * and can end a ranged answer early, either cleanly or by dropping the connection. The tests pause
 * and resume, cancel and restart from the saved bytes, fail mid-way and resume, hit a closed port,
 * and use the cached-download helpers. They poll task fields from the test thread while the
 * download runs on its own thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>A local file server that honours Range requests and sends slowly, so a download can be paused mid-way.</summary>
    sealed class SlowFileServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly byte[] file;
        /// <summary>
        /// Start offsets of ranged requests, added under a lock because requests are served
        /// concurrently; the resume checks look here for the byte count a task had saved.
        /// </summary>
        public readonly List<long> RangeStarts = new List<long>();
        /// <summary>Where a ranged answer stops: the end of a shorter answer, or with Drop a dropped connection.</summary>
        public long CutAt = long.MaxValue;
        /// <summary>
        /// With Drop, the header promises the whole rest of the file, so stopping at CutAt and
        /// aborting leaves a broken transfer instead of a short complete answer.
        /// </summary>
        public bool Drop;
        public string Url { get; private set; }

        public SlowFileServer(byte[] file)
        {
            this.file = file;
            // Binding port 0 lets the system choose a free port; the probe is stopped so the
            // listener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/files/model.bin";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The accept loop runs in the background until Dispose stops the listener, which makes
            // GetContextAsync throw and the loop return.
            Task.Run(Loop);
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
                // Each request is served without awaiting, so a resumed request can be answered
                // while an aborted one is still winding down.
                _ = Serve(ctx);
            }
        }

        async Task Serve(HttpListenerContext ctx)
        {
            try
            {
                long start = 0;
                var range = ctx.Request.Headers["Range"];
                if (range != null)
                {
                    // Only the start of a bytes=N- header is read; the answer is a 206 running
                    // from N to the end of the file or to CutAt.
                    start = long.Parse(range.Replace("bytes=", "").Split('-')[0]);
                    lock (RangeStarts) RangeStarts.Add(start);
                    ctx.Response.StatusCode = 206;
                }
                // CutAt is an absolute byte position and applies only to ranged requests; a
                // request without Range always gets the whole file. Example: for a 160 KiB file,
                // start 0 and CutAt 40960 send ten 4096-byte pieces.
                long end = range != null ? Math.Min(file.Length, CutAt) : file.Length;
                // A cut answer without Drop carries no length, so it simply ends at CutAt when
                // closed.
                if (end == file.Length || Drop) ctx.Response.ContentLength64 = file.Length - start;
                for (long i = start; i < end; i += 4096)
                {
                    await ctx.Response.OutputStream.WriteAsync(file, (int)i, (int)Math.Min(4096, end - i));
                    // The 5 ms pause per piece makes a 160 KiB file take at least 200 ms (40
                    // pieces), long enough to pause or cancel mid-way.
                    await Task.Delay(5);
                }
                // Abort resets the connection only for a dropped cut; errors from clients that
                // went away are swallowed below.
                if (end < file.Length && Drop) ctx.Response.Abort(); else ctx.Response.Close();
            }
            catch (Exception) { }
        }

        public void Dispose() { listener.Stop(); listener.Close(); }
    }

    public class WWWTaskTests
    {
        /// <summary>
        /// Seeded random bytes give the same content on each run, so a range written at the wrong
        /// offset shows up in the comparison.
        /// </summary>
        static byte[] Content(int size) { var r = new System.Random(7); var b = new byte[size]; r.NextBytes(b); return b; }

        [Fact]
        public void DownloadPausesResumesAndAfterCancelContinuesFromTheSavedBytes()
        {
            World.Start();
            var data = Content(160 * 1024);
            using (var server = new SlowFileServer(data))
            {
                var path = Path.Combine(World.Folder, "model.bin");
                var task = WWWTask.GetTask(server.Url, path);
                // GetTask hands back the same task for the same URL and path, and null for another
                // URL on a path already in use.
                Assert.Same(task, WWWTask.GetTask(server.Url, path));
                Assert.Null(WWWTask.GetTask(server.Url + "?other", path));
                task.Start();
                Assert.True(SpinWait.SpinUntil(() => task.nowLenth > 20 * 1024, 10000));
                task.Pause();
                long paused;
                int tries = 0;
                // Bytes in flight may still arrive after Pause, so the count is read every 300 ms
                // until it stops changing, for up to ten tries.
                do { paused = task.nowLenth; Thread.Sleep(300); } while (paused != task.nowLenth && ++tries < 10);
                Assert.Equal(paused, task.nowLenth);
                Assert.True(paused < data.Length);
                Assert.InRange(task.Progress, 0.01f, 0.99f);
                task.Start();
                Assert.True(SpinWait.SpinUntil(() => task.IsEnded, 20000));
                Assert.Equal(1f, task.Progress);
                Assert.Equal(data, File.ReadAllBytes(path));

                var second = Path.Combine(World.Folder, "second.bin");
                var first = WWWTask.GetTask(server.Url, second);
                first.Start();
                Assert.True(SpinWait.SpinUntil(() => first.nowLenth > 40 * 1024, 10000));
                first.Cancel();
                // Cancel ends the download thread; the target file has not been created yet, but
                // the bytes so far are kept for the next task.
                Assert.True(first.thread_download.Join(10000));
                long saved = first.nowLenth;
                Assert.False(first.IsEnded);
                Assert.False(File.Exists(second));
                // A cancelled task is replaced by a new one for the same URL and path, which asks
                // the server for a range starting at the saved count.
                var resumed = WWWTask.GetTask(server.Url, second);
                Assert.NotSame(first, resumed);
                resumed.Start();
                Assert.True(SpinWait.SpinUntil(() => resumed.IsEnded, 20000));
                Assert.Equal(data, File.ReadAllBytes(second));
                Assert.Contains(saved, server.RangeStarts);

                var third = WWWTask.GetTask(server.Url, Path.Combine(World.Folder, "third.bin"));
                third.Start();
                // AllTask_Cancel marks even a task that has only just started as cancelled.
                WWWTask.AllTask_Cancel();
                Assert.True(third.IsCancel);
            }
        }

        [Fact]
        public void ACutOffDownloadFailsFreesItsFileAndResumesFromItsBytes()
        {
            World.Start();
            var data = Content(160 * 1024);
            using (var server = new SlowFileServer(data))
            {
                var path = Path.Combine(World.Folder, "cut.bin");
                var task = WWWTask.GetTask(server.Url, path);
                int errors = 0;
                task.OnError += (s, e) => errors++;
                // Runs two failures: first a clean but short answer, then a dropped connection,
                // each cut 40 KiB past the bytes already held (CutAt 40960, then about 81920).
                foreach (var drop in new[] { false, true })
                {
                    server.CutAt = task.nowLenth + 40 * 1024;
                    server.Drop = drop;
                    task.Start();
                    Assert.True(SpinWait.SpinUntil(() => task.IsError, 10000));
                    Assert.True(task.thread_download.Join(10000));
                    // After each failure the task keeps at least the first 40 KiB but no more than
                    // the cut, and leaves no finished file. Per /proc/self/fd (a Linux path), it
                    // also holds no open .dldttmp temporary file.
                    Assert.InRange(task.nowLenth, 40 * 1024, server.CutAt);
                    Assert.False(task.IsEnded || File.Exists(path));
                    Assert.DoesNotContain(Directory.GetFiles("/proc/self/fd"), fd => (new FileInfo(fd).LinkTarget ?? "").EndsWith(".dldttmp"));
                }
                // OnError fires once per failure.
                Assert.Equal(2, errors);
                server.CutAt = long.MaxValue;
                task.Start();
                Assert.True(SpinWait.SpinUntil(() => task.IsEnded, 20000));
                Assert.Equal(data, File.ReadAllBytes(path));
                // A request started at 40960, so the try after the first failure resumed from the
                // bytes it had kept.
                Assert.Contains(40 * 1024, server.RangeStarts);

                // A port that was taken and freed again has no listener, so the connection is
                // refused; the call runs on a pool thread with a 10 s bound, and its returned path
                // must not exist.
                var refused = new TcpListener(IPAddress.Loopback, 0);
                refused.Start();
                var url = "http://127.0.0.1:" + ((IPEndPoint)refused.LocalEndpoint).Port + "/files/none.bin";
                refused.Stop();
                var call = Task.Run(() => WWWTask.DownLoadFile_Cache(url));
                Assert.True(call.Wait(10000));
                Assert.False(File.Exists(call.Result));
            }
        }

        [Fact]
        public void CachedDownloadsStartTheirTaskAndCallBack()
        {
            World.Start();
            var data = Content(20 * 1024);
            using (var server = new SlowFileServer(data))
            {
                // DownLoadFile_Cache returns only after the download, with a path under
                // persistentDataPath/www_task_cache.
                var path = WWWTask.DownLoadFile_Cache(server.Url);
                Assert.StartsWith(Application.persistentDataPath + "/www_task_cache", path);
                Assert.Equal(data, File.ReadAllBytes(path));

                WWWTask got = null;
                var other = server.Url.Replace("model.bin", "copy.bin");
                // The async form returns its task at once and calls back with that same task once
                // the file is written.
                var task = WWWTask.asyncDownLoadFile_Cache(other, t => got = t);
                Assert.True(SpinWait.SpinUntil(() => got != null, 20000));
                Assert.Same(task, got);
                Assert.Equal(data, File.ReadAllBytes(task.saveFilePath));
            }
        }
    }
}
