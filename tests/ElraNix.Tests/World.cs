using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElraNix.Tests
{
    /// <summary>A fresh start of the headless player for one test: its own data folders, the test views as
    /// Resources, and the log it printed.</summary>
    public static class World
    {
        public static readonly List<string> Log = new List<string>();
        public static string Folder;

        static World()
        {
            Resources.Roots.Add(Path.Combine(AppContext.BaseDirectory, "Views"));
            Application.logMessageReceived += (text, stack, type) => { lock (Log) Log.Add(type + ": " + text); };
        }

        /// <summary>Starts as the player does: the init methods of the project, then the scene (or none).</summary>
        public static void Start(string scene = null, Action beforeScene = null)
        {
            HeadlessPlayer.Reset();
            Valve.VR.OpenVR.ConnectHeadset(false);
            lock (Log) Log.Clear();
            Folder = Path.Combine(Path.GetTempPath(), "elranix-tests", Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = Path.Combine(Folder, "persistent");
            Application.dataPath = Path.Combine(Folder, "data");
            if (beforeScene != null) beforeScene();
            HeadlessPlayer.Start(new[] { typeof(Debuger).Assembly }, scene);
        }

        public static GameObject Find(string target) { return UserActions.Find(target); }
        public static void Frames(int n = 1) { HeadlessPlayer.RunFrames(n); }
        public static void Wait(float seconds) { HeadlessPlayer.RunFor(seconds); }
        public static bool Until(Func<bool> condition, float seconds = 10) { return HeadlessPlayer.RunUntil(condition, seconds); }
        /// <summary>Runs frames until the condition holds, waiting in real time for other threads; false after the time is up.</summary>
        public static bool UntilReal(Func<bool> condition, int milliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                HeadlessPlayer.Frame();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        public static void Click(string target) { UserActions.Click(Find(target)); HeadlessPlayer.Frame(); }

        public static bool Logged(string part)
        {
            lock (Log) return Log.Exists(l => l.Contains(part));
        }
    }
}
