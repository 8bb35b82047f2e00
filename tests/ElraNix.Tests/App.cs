using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Server;
using UnityEngine;

namespace ElraNix.Tests
{
    /// <summary>The app as a user starts it: the server stand-in (one for the run, back to its seed for each test,
    /// reached through the proxy setting) and the player with the main scene, driven by the user's action lines.</summary>
    public static class App
    {
        public static readonly ServerApp Server;

        static App()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = ServerApp.Start(port, Path.Combine(AppContext.BaseDirectory, "data.json"));
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port) { BypassProxyOnLocal = true };
        }

        /// <summary>A new user's first start; keepData starts again on the same machine (same saved files).</summary>
        public static void Start(bool keepData = false)
        {
            Server.Reset();
            var folder = World.Folder;
            World.Start("Main", keepData ? (Action)(() =>
            {
                Application.persistentDataPath = Path.Combine(folder, "persistent");
                Application.dataPath = Path.Combine(folder, "data");
                World.Folder = folder;
            }) : null);
            UserActions.Settle();
        }

        /// <summary>Runs the user's lines as the player does and returns what they printed.</summary>
        public static string Do(params string[] lines)
        {
            var sb = new StringBuilder();
            foreach (var line in lines)
            {
                string output;
                UserActions.Execute(line, out output);
                sb.Append(output);
            }
            return sb.ToString();
        }

        public static string Screen() { return UserActions.Screen(); }

        public static string Login(string user = "alice", string password = "alice123")
        {
            return Do("type Account " + user, "type Password " + password, "click Login", "screen");
        }
    }
}
