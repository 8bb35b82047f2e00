// Stand-in for the app server's favourites list: a user's favourite houses (type 1), products (type 2) or designs
// (type 3), newest first, searched by name and paged.
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterFavorListRoutes()
        {
            Route("api.example/app1/collection/collect_list", FavorList);
        }

        /// <summary>Houses and designs as the house lists give them, products as {goods_id, goods_name, goods_thumb,
        /// specifications, shop_price, user_id, add_time}; favourites whose item is gone are left out; 1000 without type.</summary>
        object FavorList(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var type = r["type"];
            if (type != "1" && type != "2" && type != "3") return Reply("1000", "参数错误");
            var list = State.List(type == "1" ? "houses" : type == "2" ? "products" : "designs");
            var key = type == "2" ? "goods_id" : "house_id";
            var name = type == "2" ? "goods_name" : "name";
            var search = (r["search"] ?? "").Trim();
            var items = State.List("favorites").OfType<JsonObject>()
                .Where(f => (string)f["user_id"] == (string)user["user_id"] && (string)f["type"] == type)
                .OrderByDescending(f => long.Parse((string)f["add_time"]))
                .Select(f => new { Favor = f, Item = State.Find(list, key, (string)f["id"]) })
                .Where(x => x.Item != null && ((string)x.Item[name]).Contains(search))
                .Select(x =>
                {
                    if (type == "2")
                        return new JsonObject
                        {
                            ["goods_id"] = (string)x.Item["goods_id"], ["goods_name"] = (string)x.Item["goods_name"],
                            ["goods_thumb"] = (string)x.Item["goods_thumb"], ["specifications"] = (string)x.Item["specifications"],
                            ["shop_price"] = (string)x.Item["shop_price"], ["user_id"] = (string)user["user_id"], ["add_time"] = (string)x.Favor["add_time"]
                        };
                    var copy = x.Item.DeepClone().AsObject();
                    copy["if_collect"] = "1";
                    return copy;
                });
            return Paged(r, items);
        }
    }
}
