// Stand-in for the app server's message, feedback, path map and update download endpoints.
using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterMessageRoutes()
        {
            Route("api.example/app1/message/message_detail", MessageDetail);
            Route("api.example/app1/message/message_all_read", MessageAllRead);
            Route("api.example/app1/message/message_delall", MessageDeleteAllRead);
            Route("api.example/app1/message/message_del", MessageDelete);
            Route("api.example/app1/message/option_add", FeedbackAdd);
            Route("tools.example/master/uploadpathmap", UploadPathMap);
            Route("updates.example/*", Installer);
        }

        System.Collections.Generic.List<JsonObject> MessagesOf(JsonObject user)
        {
            return State.List("messages").OfType<JsonObject>().Where(m => (string)m["user_id"] == (string)user["user_id"]).ToList();
        }

        /// <summary>The message's content, and the message is read from now on; 1002 when the user has no such message.</summary>
        object MessageDetail(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var message = MessagesOf(user).FirstOrDefault(m => (string)m["message_id"] == r["message_id"]);
            if (message == null) return Reply("1002", "没有该消息");
            message["is_read"] = "1";
            return Reply("1001", "成功", new JsonObject { ["content"] = (string)message["content"] });
        }

        /// <summary>Marks all the user's messages read; 1002 when there are none.</summary>
        object MessageAllRead(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var mine = MessagesOf(user);
            if (mine.Count == 0) return Reply("1002", "没有消息");
            foreach (var m in mine) m["is_read"] = "1";
            return Reply("1001", "全部已读");
        }

        /// <summary>Deletes the user's read messages; 1002 when none is read.</summary>
        object MessageDeleteAllRead(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var read = MessagesOf(user).Where(m => (string)m["is_read"] == "1").ToList();
            if (read.Count == 0) return Reply("1002", "没有已读消息");
            foreach (var m in read) State.List("messages").Remove(m);
            return Reply("1001", "删除成功");
        }

        /// <summary>Deletes one of the user's messages; 1002 when the user has no such message.</summary>
        object MessageDelete(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var message = MessagesOf(user).FirstOrDefault(m => (string)m["message_id"] == r["message_id"]);
            if (message == null) return Reply("1002", "没有该消息");
            State.List("messages").Remove(message);
            return Reply("1001", "删除成功");
        }

        /// <summary>Stores the feedback's title and content; 1000 when either is blank.</summary>
        object FeedbackAdd(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var title = (r["title"] ?? "").Trim();
            var content = (r["content"] ?? "").Trim();
            if (title.Length == 0 || content.Length == 0) return Reply("1000", "标题和内容不能为空");
            State.List("feedback").Add(new JsonObject
            {
                ["user_id"] = (string)user["user_id"], ["title"] = title, ["content"] = content,
                ["add_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()
            });
            return Reply("1001", "提交成功");
        }

        /// <summary>Keeps the user's path map (the JSON in path_map); 1000 when it is not a JSON object.</summary>
        object UploadPathMap(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            JsonObject map;
            try { map = JsonNode.Parse(r["path_map"] ?? "") as JsonObject; }
            catch (JsonException) { map = null; }
            if (map == null) return Reply("1000", "路径数据错误");
            State.List("path_maps").Add(new JsonObject { ["user_id"] = (string)user["user_id"], ["path_map"] = map });
            return Reply("1001", "保存成功");
        }

        /// <summary>The installer of the latest version, at the path of its url; 404 elsewhere.</summary>
        object Installer(Req r)
        {
            var latest = State.Root["version"].AsObject();
            if (new Uri((string)latest["url"]).AbsolutePath != r.Path) return new Raw { Data = Encoding.UTF8.GetBytes("no such file"), ContentType = "text/plain", Status = 404 };
            return new Raw { Data = InstallerFile((string)latest["version_number"]) };
        }

        /// <summary>A stand-in installer: 300,000 bytes made from the version number, starting "MZ" as a Windows program does.</summary>
        public static byte[] InstallerFile(string version)
        {
            var data = new byte[300000];
            var pattern = Encoding.ASCII.GetBytes("MZ setup " + version + " ");
            for (int i = 0; i < data.Length; i++) data[i] = pattern[i % pattern.Length];
            return data;
        }
    }
}
