/*
 * Downloads one URI to a file on a background thread, resuming across runs. Each task keeps a
 * binary task file (uri, save path, bytes done, total) beside the save path and writes data into a
 * separate temp file. DownLoadFileFromeURI compares that record with what is on disk to decide
 * whether to wipe, resume, finish a pending rename or stop at once. Pause and Cancel only set
 * flags that the block loop polls. A static registry keyed by save path hands out one task per
 * file and drops it on OnEndEvent; the cache helpers map a URI under persistentDataPath and wait
 * by polling.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// 任务化的www
    /// 
    /// 下载任务化-断点续传
    /// 带源文件切换检测
    /// 带文件修改检测
    /// </summary>
    [System.Serializable]
    public class WWWTask
    {
        /// <summary>
        /// This is compared with the URI stored in the task file and with the registry entry; a
        /// mismatch means the bytes on disk came from another source.
        /// </summary>
        public string uri;
        public string saveFilePath;
        /// <summary>
        /// Start reuses this thread while it is alive; a stopped or aborted thread is replaced by a
        /// new one.
        /// </summary>
        [NonSerialized]
        public Thread thread_download;

        /// <summary>
        /// Holds smoothed bytes per second, written by the download thread and read through
        /// DownLoadSpeed.
        /// </summary>
        [NonSerialized]
        double downLoadSpeed;
        /// <summary>
        /// 下载速度
        /// </summary>
        public DLSpeed DownLoadSpeed
        {
            get
            {
                return new DLSpeed(downLoadSpeed);
            }
        }


        /// <summary>
        /// 完成的字节数
        /// </summary>
		public long nowLenth=0;


		/// <summary>
		/// Starts at int.MaxValue so Progress reads near 0 and the done-equals-total checks fail
		/// until the server's Content-Length replaces it.
		/// </summary>
		public long allLenth=int.MaxValue;

        /// <summary>
        /// Polled by the download thread between blocks; while it is true the thread sleeps in 100
        /// ms steps and reports a speed of 0.
        /// </summary>
        [NonSerialized]
        public bool IsPauseed = false;

        private WWWTask(string uri,string saveFile)
        {
            this.uri= uri;
            this.saveFilePath = saveFile;
        }

        /// <summary>
        /// Keyed by saveFilePath, so only one task at a time downloads into a given file.
        /// </summary>
        private static Dictionary<string, WWWTask> allWWWTask = new Dictionary<string, WWWTask>();

        public class DLSpeed
        {
            public double Total_MB;
            public double Total_KB;
            public double Total_Byte;
            /// <summary>
            /// KB and MB derive from the unrounded byte value, then all three are rounded to two
            /// places: 1,572,864 B/s gives 1536 KB and 1.5 MB.
            /// </summary>
            public DLSpeed(double downLoadSpeed)
            {
                this.Total_Byte = downLoadSpeed;
                this.Total_KB = Total_Byte / 1024;
                this.Total_MB = Total_KB / 1024;
                Total_Byte = System.Math.Round(Total_Byte, 2);
                Total_KB = System.Math.Round(Total_KB, 2);
                Total_MB = System.Math.Round(Total_MB, 2);
            }

            public override string ToString()
            {
                // Picks the largest unit whose value is at least 1, so the example above reads
                // "1.5MB" and 900 B/s reads "900Byte".
                if (Total_MB >= 1)
                {
                    return Total_MB + "MB";
                }
                else if (Total_KB >= 1)
                {
                    return Total_KB + "KB";
                }
                else
                {
                    return Total_Byte + "Byte";
                }
            }
        }

        #region 事件
        /// <summary>
        /// The field: target puts NonSerialized on each event's backing delegate, so serializing a
        /// task skips its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler OnStartEvent;
        [field: NonSerialized]
        public event EventHandler OnPauseEvent;
        [field: NonSerialized]
        public event EventHandler OnProgressChanged;
        [field: NonSerialized]
        public event EventHandler OnEndEvent;
        [field: NonSerialized]
        public event EventHandler OnError;
        #endregion


        /// <summary>
        /// 下载数据的临时文件
        /// </summary>
        private string tempFilePath
        {
            get
            {
				// For a save path "a.zip", data goes to "a.zip.dldttmp" while the transfer runs.
				return saveFilePath + ".dldttmp";
            }
        }

        /// <summary>
        /// 用于保存任务状态的临时文件
        /// </summary>
        private string taskFilePath
        {
            get
            {
				return  saveFilePath + ".dltktmp";
            }
        }

        public float Progress
        {
            get
            {
                // A zero total counts as complete instead of being divided by; otherwise, e.g.,
                // 512 of 2048 bytes gives 0.25.
                if (allLenth == 0)
                {
                    return 1;
                }
                return (float)nowLenth / (float)allLenth;
            }
        }


        /// <summary>
        /// 持久化到硬盘
        /// </summary>
        void SaveToFile()
        {
            var filepath = taskFilePath;
            // FileMode.Create truncates, so each save replaces the whole record. It writes two
            // length-prefixed strings and then two Int64 values, in the order LoadFromeFile reads
            // them. Null strings are written as empty, and failures while writing are swallowed.
            FileStream fs = new FileStream(filepath, FileMode.Create);
            try
            {
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(uri ?? string.Empty);
                writer.Write(saveFilePath ?? string.Empty);
                writer.Write(nowLenth);
                writer.Write(allLenth);
                writer.Flush();
                fs.Flush();
                fs.Close();
            }
            catch (System.Exception)
            {
                fs.Close();
            }
        }
        private static WWWTask LoadFromeFile(string filepath)
        {

            // OpenOrCreate turns a missing file into an empty one, which reads as null just like
            // an empty, truncated or unreadable file; callers treat null as "start over".
            FileStream fs = new FileStream(filepath, FileMode.OpenOrCreate);
            try
            {
                if (fs.Length <= 0)
                {
                    return null;
                }
                BinaryReader reader = new BinaryReader(fs);
                var task = new WWWTask(reader.ReadString(), reader.ReadString());
                task.nowLenth = reader.ReadInt64();
                task.allLenth = reader.ReadInt64();
                fs.Close();
                return task;
            }
            catch (System.Exception)
            {
                fs.Close();
                return null;
            }
            finally
            {
                fs.Close();
            }
        }



        public void Start()
        {
            // Clears the pause and error flags first. If the thread is still running, this alone
            // resumes a paused loop and no second thread is started.
            IsPauseed = false;
            IsError = false;
            if (thread_download == null)
            {
                // Any exception from the download, including a network failure or the
                // short-transfer IOException, is logged and turned into IsError plus OnError.
                thread_download = new Thread(() => {
                    try
                    {
                        DownLoadFileFromeURI();
                    }catch(Exception ex)
                    {
                        Debug.Log(ex);
                        RaiseError();
                    }
                });
                thread_download.Start();
            }
            if (thread_download.ThreadState == System.Threading.ThreadState.Stopped)
            {
                thread_download = new Thread(() => {
                    try
                    {
                        DownLoadFileFromeURI();
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex);
                        RaiseError();
                    }
                });
                thread_download.Start();
            }
            if (thread_download.ThreadState == System.Threading.ThreadState.Aborted)
            {
                thread_download = new Thread(() => {
                    try
                    {
                        DownLoadFileFromeURI();
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex);
                        RaiseError();
                    }
                });
                thread_download.Start();
            }
            // Raised on the caller's thread on every call, whether or not a new thread started.
            if (OnStartEvent != null)
            {
                OnStartEvent(this, EventArgs.Empty);
            }
        }
        /// <summary>Marks a failed download and raises OnError.</summary>
        void RaiseError()
        {
            IsError = true;
            if (OnError != null)
            {
                OnError(this, EventArgs.Empty);
            }
        }
        public void Pause()
        {
            // Only sets the flag; the loop notices it before its next block, and Start clears it.
            IsPauseed = true;
            if (OnPauseEvent != null)
            {
                OnPauseEvent(this, EventArgs.Empty);
            }
        }
        [NonSerialized]
        public bool IsCancel = false;
        public void Cancel()
        {
            // The download loop sees the flag after its current block and stops; the temp and task
            // files stay on disk.
            IsCancel = true;
            if (OnEndEvent != null)
            {
                OnEndEvent(this, EventArgs.Empty);
            }
        }

        [NonSerialized]
        public bool IsEnded = false;
        [NonSerialized]
        public bool IsError = false;
        /// <summary>
        /// 在异步线程中下载文件
        /// </summary>
		void DownLoadFileFromeURI()
        {
            // With no task file, a record is written from this instance's fields and any leftover
            // temp or save file is deleted, so old bytes are never resumed or taken as finished.
            if (!File.Exists(taskFilePath))
            {
                // 如果不存在则创建任务 
                SaveToFile();
                if (File.Exists(tempFilePath))
                {
                    File.Delete(tempFilePath);
                }
                if (File.Exists(saveFilePath))
                {
                    File.Delete(saveFilePath);
                }
            }
            else
            {
                // When a task file exists, its saved state decides between wiping, finishing,
                // stopping early or resuming.
                var task_saveds = LoadFromeFile(taskFilePath);
                if (task_saveds == null)
                {
                    // 如果任务文件解析出问题 则重新创建
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                    if (File.Exists(saveFilePath))
                    {
                        File.Delete(saveFilePath);
                    }
                    if (File.Exists(taskFilePath))
                    {
                        File.Delete(taskFilePath);
                    }
                    SaveToFile();
                    // After rebuilding, this instance's own counters stand in for the saved state.
                    task_saveds = this;
                }
                // A different URI means the bytes on disk belong to another source, so they are
                // deleted and the task file is rewritten for this URI.
                if (task_saveds.uri != this.uri)
                {
                    SaveToFile();
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                    if (File.Exists(saveFilePath))
                    {
                        File.Delete(saveFilePath);
                    }
                }
                if (task_saveds.nowLenth == task_saveds.allLenth&&!File.Exists(saveFilePath))
                {
                    FileInfo fi = new FileInfo(tempFilePath);
                    if (fi.Exists&&fi.Length== task_saveds.allLenth)
                    {
                        // 下载完成了 但是文件却不见了 那么重命名缓存文件
                        // 此种情况只可能是下载完成却移动文件出错导致
                        allLenth = task_saveds.allLenth;
                        nowLenth = task_saveds.nowLenth;

						File.Move(tempFilePath, saveFilePath);
                        IsEnded = true;
                        if (OnEndEvent != null)
                        {
                            OnEndEvent(this, EventArgs.Empty);
                        }
                        return;
                    }
                    else
                    {
                        // The temp file is missing or has the wrong length, so both files are
                        // dropped and the task record is rewritten.
                        if (File.Exists(tempFilePath))
                        {
                            File.Delete(tempFilePath);
                        }
                        if (File.Exists(saveFilePath))
                        {
                            File.Delete(saveFilePath);
                        }
                        SaveToFile();
                    }
                }
                if (task_saveds.nowLenth == task_saveds.allLenth && File.Exists(saveFilePath))
                {
                    // 下载完成了 则设置为下载完成
                    allLenth = task_saveds.allLenth;
                    nowLenth = task_saveds.nowLenth;
                    IsEnded = true;
                    if (OnEndEvent != null)
                    {
                        OnEndEvent(this, EventArgs.Empty);
                    }
                    return;
                }

                if (task_saveds.nowLenth > task_saveds.allLenth)
                {
                    // 已经大于完成的字节数则清除掉临时文件与保存文件
                    if (File.Exists(tempFilePath))
                    {
                        File.Delete(tempFilePath);
                    }
                    if (File.Exists(saveFilePath))
                    {
                        File.Delete(saveFilePath);
                    }
                    SaveToFile();
                }
                // Partial progress with its temp file present: the saved counters are adopted,
                // e.g. 3000 of 10000, so the request below asks for bytes from offset 3000 and
                // writing continues there.
                if (task_saveds.nowLenth < task_saveds.allLenth && File.Exists(tempFilePath))
                {
                    //此种情况下可以直接续传
                    allLenth = task_saveds.allLenth;
                    nowLenth = task_saveds.nowLenth;

                }
               
            }


            // Returns before any request when this instance's counters already match; a new task
            // has 0 against int.MaxValue and continues.
            if (nowLenth == allLenth)
            {
                IsEnded = true;
                if (OnEndEvent != null)
                {
                    OnEndEvent(this, EventArgs.Empty);
                }
                return;
            }

			HttpWebRequest www = (HttpWebRequest)System.Net.WebRequest.Create(uri);

			// A separate request is used only for its Content-Length. Having no Range header, it
			// reports the whole file size, which overwrites allLenth and is saved before any data
			// arrives.
			HttpWebRequest lengthRequest = (HttpWebRequest)System.Net.WebRequest.Create(uri);

            using (WebResponse lengthResponse = lengthRequest.GetResponse())
            {
                allLenth = lengthResponse.ContentLength;
            }
            SaveToFile();

			// OpenOrCreate keeps bytes already downloaded; the seek and the Range header below
			// both start at nowLenth, so local and remote offsets line up.
			FileStream fs = new FileStream(tempFilePath, FileMode.OpenOrCreate);
            Stream responseStream = null;
            // Both streams are closed on every way out, so a failed download leaves the temp file
            // free for a resume.
            try
            {
				fs.Seek (nowLenth, SeekOrigin.Begin);
				www.AddRange ((int)nowLenth);

				responseStream = www.GetResponse ().GetResponseStream();

                // Data moves in blocks of 8192 bytes; each one is written, flushed and recorded
                // before the next read.
                int byteSize = 1024*8;
                byte[] bytes = new byte[byteSize];
                int osize = 0;
                do
                {
                    while (IsPauseed && !IsCancel)
                    {
                        System.Threading.Thread.Sleep(100);
                        downLoadSpeed = 0;
                    }
                    // On cancel, control leaves through the finally below without raising
                    // OnEndEvent here, because Cancel itself already raised it.
                    if (IsCancel)
                    {
                        return;
                    }
                    // The timing spans the read, the write and the task-file save, so the speed
                    // reflects the whole per-block cost.
                    DateTime before = DateTime.Now;
                    osize = responseStream.Read(bytes, 0, byteSize);
                    fs.Write(bytes, 0, osize);
                    nowLenth+=osize;
                    fs.Flush();
                    // The record is saved after the data flush, so the stored offset never gets
                    // ahead of the bytes written to the temp file.
                    SaveToFile();
                    DateTime after = DateTime.Now;

                    var timeSpan = after - before;
                    var sec = timeSpan.TotalSeconds;

                    // This is a moving average weighting each new sample by 1/30: starting from 0,
                    // an 8192-byte block in 0.01 s adds 819,200/30 ≈ 27,307 B/s.
                    downLoadSpeed = (downLoadSpeed * 29 + ((osize ) / sec)) / 30;
                    if (OnProgressChanged != null)
                    {
                        OnProgressChanged(this, EventArgs.Empty);
                    }
                } while (osize > 0 && nowLenth < allLenth);
            }
            finally
            {
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                fs.Close();
            }
            if (nowLenth < allLenth)
            {
                // The server closed the connection before the whole file came; the bytes so far
                // stay in the temp file for a resume.
                throw new IOException("The connection closed before the whole file was received.");
            }
			// The task file is left showing done equal to total, so a later Start finds the
			// finished file and ends without a request.
			File.Move (tempFilePath, saveFilePath);
            IsEnded = true;
            if (OnEndEvent != null)
            {
                OnEndEvent(this, EventArgs.Empty);
            }
        }




        #region 静态控制
        private static void s_Task_OnEndEvent(object sender, EventArgs e)
        {
            WWWTask task = ((WWWTask)sender);
            // Runs on whichever thread raised OnEndEvent. Removing the entry lets a later GetTask
            // for the same path build a fresh task that resumes from the files on disk.
            if (allWWWTask.ContainsKey(task.saveFilePath))
            {
                allWWWTask.Remove(task.saveFilePath);
            }
        }
		public static WWWTask GetTask(string uri, string saveFile,bool force=false)
        {
            if (allWWWTask.ContainsKey(saveFile))
            {
                var task = allWWWTask[saveFile];
                // Calls with the same path and URI share one instance, so repeated calls return
                // the task already running.
                if (task.uri == uri)
                {
                    return allWWWTask[saveFile];
                }
                else
                {
                    if (force)
                    {
                        // Cancel raises OnEndEvent, whose handler removes the old entry; that
                        // removal is what lets the Add below succeed for the same key.
                        task.Cancel();
						var newTask = new WWWTask(uri, saveFile);
						allWWWTask.Add(saveFile, newTask);
                        newTask.OnEndEvent += s_Task_OnEndEvent;
                        return newTask;
                    }
                    else
                    {
                        // Without force, a conflicting URI for a path already in use yields null,
                        // so callers must check.
                        return null;
                    }
                }
            }
            else
            {
				var newTask = new WWWTask(uri, saveFile);
				allWWWTask.Add(saveFile, newTask);
                newTask.OnEndEvent += s_Task_OnEndEvent;
                return newTask;
            }
        }

		/// <summary>
		/// 同步文件下载，返回文件保存为
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public static string DownLoadFile_Cache(string uri)
		{
			var downLoadDir = Application.persistentDataPath + "/www_task_cache";
			var filename = uri.Substring (uri.IndexOf ('/'));
			var path = GetCacheFilePath (downLoadDir, filename);
			var task = WWWTask.GetTask (uri, path,true);
			task.Start ();
			// Blocks the calling thread until the download ends, fails or is cancelled; only a
			// whole download leaves a file at path.
			while(!task.IsEnded && !task.IsError && !task.IsCancel)
			{
				Thread.Sleep (100);
			}
			return path;
		}

		private static string GetCacheFilePath(string downLoadDir, string filename)
		{
			// The base is made absolute with exactly one trailing separator, so the prefix test
			// below cannot match a sibling folder such as "www_task_cache2".
			var baseDir = Path.GetFullPath (downLoadDir).TrimEnd ('/', '\\') + Path.DirectorySeparatorChar;
			var path = Path.GetFullPath (baseDir + filename.TrimStart ('/', '\\'));
			// GetFullPath resolves ".." segments first, so a name such as "../../x" ends outside
			// the base and is rejected with ArgumentException.
			if (!path.StartsWith (baseDir, StringComparison.Ordinal))
			{
				throw new ArgumentException ("uri does not map into the cache directory", "uri");
			}
			// Creates every missing folder on the way, so the download's file streams can open.
			Directory.CreateDirectory (Path.GetDirectoryName (path));
			return path;
		}

		/// <summary>
		/// 异步文件下载，返回文件保存为
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public static WWWTask asyncDownLoadFile_Cache(string uri,Action<WWWTask> callback)
		{
			var downLoadDir = Application.persistentDataPath + "/www_task_cache";
			var filename = uri.Substring (uri.IndexOf ('/'));
			var path = GetCacheFilePath (downLoadDir, filename);
			var task = WWWTask.GetTask (uri, path,true);
			task.Start ();

	        // A background thread polls for the end (or a failure or cancel) and then runs the
	        // callback on that thread, not Unity's main thread.
	        new System.Threading.Thread (() => 
			{
				try{
					while(!task.IsEnded && !task.IsError && !task.IsCancel)
					{
						Thread.Sleep (100);
					}
					if(callback!=null)
						callback (task);
				}catch(System.Exception)
				{
					// A failure while polling or inside the callback still ends in a callback call
					// with the task.
					if(callback!=null)
						callback (task);
				}
			}).Start ();

			// The task is returned before the download ends, so callers can watch Progress or its
			// events while it runs.
			return task;
		}

        public static void AllTask_Pause()
        {
            foreach (var item in allWWWTask)
            {
                item.Value.Pause();
            }
        }
        public static void AllTask_Start()
        {
            // Start resumes running threads or spawns new ones, and raises OnStartEvent for each
            // task.
            foreach (var item in allWWWTask)
            {
                item.Value.Start();
            }
        }
        public static void AllTask_Cancel()
        {
            // Cancel fires OnEndEvent, which removes entries from the dictionary, so a copy is enumerated.
            foreach (var item in new List<WWWTask>(allWWWTask.Values))
            {
                item.Cancel();
            }
        }
        #endregion


    }


}
