// Stand-in for the app server's account endpoints: login, the version check and messages.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterAccountRoutes()
        {
            Route("api.example/app1/index/login", Login);
            Route("api.example/app1/index/version", Version);
            Route("api.example/app1/message/message_list", MessageList);
        }

        /// <summary>1000 missing name or password, 1003 no such user, 1002 wrong password, 1001 with the user and a new token.</summary>
        object Login(Req r)
        {
            var name = (r["user_name"] ?? "").Trim();
            var password = (r["password"] ?? "").Trim();
            if (name.Length == 0 || password.Length == 0) return Reply("1000", "用户名和密码不能为空");
            var user = State.List("users").OfType<JsonObject>().FirstOrDefault(u => (string)u["user_name"] == name);
            if (user == null) return Reply("1003", "用户不存在");
            if ((string)user["password"] != password) return Reply("1002", "密码或账号错误！");
            var token = Guid.NewGuid().ToString("N");
            State.Tokens[(string)user["user_id"]] = token;
            var data = new JsonObject();
            foreach (var key in new[] { "user_id", "user_name", "status", "user_rank", "headimg", "default_img" }) data[key] = (string)user[key] ?? "";
            data["token"] = token;
            return Reply("1001", "登录成功", data);
        }

        /// <summary>1002 with the latest version when it is newer than version_number, else 1001.</summary>
        object Version(Req r)
        {
            if (Authed(r) == null) return NotLoggedIn();
            var latest = State.Root["version"].AsObject();
            Version mine, theirs;
            bool newer = System.Version.TryParse(r["version_number"] ?? "", out mine) && System.Version.TryParse((string)latest["version_number"], out theirs) && theirs > mine;
            return newer ? Reply("1002", "有新版本", latest.DeepClone()) : Reply("1001", "已是最新版本");
        }

        /// <summary>The user's messages, newest first, a page at a time, with the count and the unread count; 1002 when there are none.</summary>
        object MessageList(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var mine = State.List("messages").OfType<JsonObject>().Where(m => (string)m["user_id"] == (string)user["user_id"]).Reverse().ToList();
            if (mine.Count == 0) return Reply("1002", "没有消息");
            var data = new JsonObject
            {
                ["count"] = mine.Count.ToString(),
                ["no_read"] = mine.Count(m => (string)m["is_read"] != "1").ToString(),
                ["list"] = State.Page(mine, r.Int("page", 0), r.Int("page_num", 15))
            };
            return Reply("1001", "成功", data);
        }
    }
}
