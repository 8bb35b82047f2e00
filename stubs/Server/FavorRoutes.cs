// Stand-in for the app server's favourites: adding and removing a user's favourite house (type 1), product (type 2)
// or design (type 3); the lists mark the user's favourites with if_collect.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterFavorRoutes()
        {
            Route("api.example/app1/collection/collect_add", r => ChangeFavor(r, true));
            Route("api.example/app1/collection/collect_delete", r => ChangeFavor(r, false));
        }

        JsonObject Favorite(JsonObject user, string type, string id)
        {
            return State.List("favorites").OfType<JsonObject>()
                .FirstOrDefault(f => (string)f["user_id"] == (string)user["user_id"] && (string)f["type"] == type && (string)f["id"] == id);
        }

        /// <summary>"1" when the item is one of the user's favourites of that type, else "0".</summary>
        internal string CollectFlag(JsonObject user, string type, string id) { return Favorite(user, type, id) == null ? "0" : "1"; }

        /// <summary>1000 without type or id; adding twice keeps one; removing what is not a favourite answers 1002.</summary>
        object ChangeFavor(Req r, bool add)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var type = r["type"];
            var id = r["id"];
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id)) return Reply("1000", "参数错误");
            var existing = Favorite(user, type, id);
            if (add)
            {
                if (existing == null)
                    State.List("favorites").Add(new JsonObject { ["user_id"] = (string)user["user_id"], ["type"] = type, ["id"] = id, ["add_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() });
                return Reply("1001", "收藏成功");
            }
            if (existing == null) return Reply("1002", "没有收藏");
            State.List("favorites").Remove(existing);
            return Reply("1001", "取消收藏成功");
        }
    }
}
