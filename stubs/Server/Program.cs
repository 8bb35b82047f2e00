// Stand-in for the app's web server: `dotnet run --project stubs/Server [-- --port 8077 --data data.json]`.
using System;
using System.IO;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8077;
            string data = Path.Combine(AppContext.BaseDirectory, "data.json");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            var server = ServerApp.Start(port, data);
            Console.WriteLine("server stand-in listening on http://127.0.0.1:" + port + "/ (use it as http_proxy)");
            server.WaitForShutdown();
        }
    }
}
