// Stand-in for the app server's furniture catalogue endpoints: the category tree, the furniture list and search, the
// user's favourite furniture, a product's details, and the classified pictures of the tools host (searcharea).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterCatalogueRoutes()
        {
            Route("api.example/app1/furniture/category", Categories);
            Route("api.example/app1/furniture/furniture_list", FurnitureList);
            Route("api.example/app1/furniture/my_collect", FavorFurniture);
            Route("api.example/app1/furniture/furniture_detail", FurnitureDetail);
            Route("tools.example/master/searcharea", ClassifiedPictures);
        }

        /// <summary>The category tree: top categories, their subcategories and theirs, each {id, name, cat_desc, cat_id}.</summary>
        object Categories(Req r)
        {
            if (Authed(r) == null) return NotLoggedIn();
            return Reply("1001", "成功", new JsonObject { ["list"] = State.List("categories").DeepClone() });
        }

        /// <summary>The products of cat_id's subtree (all of them for an empty cat_id or "0") whose name holds search_name,
        /// a page of them as {count (a number), total_num, goodslist}; 1002 when the page holds nothing.</summary>
        object FurnitureList(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var all = Products(r, user).ToList();
            var page = State.Page(all, r.Int("page", 0), r.Int("page_num", 20));
            if (page.Count == 0) return Reply("1002", "没有查询到");
            return Reply("1001", "成功", new JsonObject { ["count"] = all.Count, ["total_num"] = all.Count.ToString(), ["goodslist"] = page });
        }

        /// <summary>The user's favourite products (type 2 of the favourites), filtered as the furniture list, a page of them
        /// as {total_num, list}; 1002 when the page holds nothing.</summary>
        object FavorFurniture(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var all = Products(r, user).Where(p => (string)p["if_collect"] == "1").ToList();
            var page = State.Page(all, r.Int("page", 0), r.Int("page_num", 20));
            if (page.Count == 0) return Reply("1002", "没有查询到");
            return Reply("1001", "成功", new JsonObject { ["total_num"] = all.Count.ToString(), ["list"] = page });
        }

        /// <summary>The product goods_id with the user's if_collect, as a list of one; 1000 for an unknown goods_id.</summary>
        object FurnitureDetail(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var product = State.Find(State.List("products"), "goods_id", r["goods_id"]);
            if (product == null) return Reply("1000", "没有该商品");
            var copy = product.DeepClone().AsObject();
            copy["if_collect"] = CollectFlag(user, "2", (string)product["goods_id"]);
            return Reply("1001", "成功", new JsonArray(copy));
        }

        /// <summary>The classified pictures of a place and type (the query's place and type), those from index "from" up to
        /// "to"; 1002 with an empty list when there are none.</summary>
        object ClassifiedPictures(Req r)
        {
            var found = State.List("classified_pictures").OfType<JsonObject>()
                .Where(p => (string)p["place"] == r["place"] && (string)p["classify"] == r["type"]).ToList();
            int from = Math.Max(0, r.Int("from", 0));
            var slice = found.Skip(from).Take(Math.Max(0, r.Int("to", found.Count) - from)).Select(p => p.DeepClone()).ToArray();
            return slice.Length == 0 ? Reply("1002", "没有查询到", new JsonArray()) : Reply("1001", "成功", new JsonArray(slice));
        }

        /// <summary>The products in cat_id's subtree whose goods_name holds search_name, each with the user's if_collect.</summary>
        IEnumerable<JsonObject> Products(Req r, JsonObject user)
        {
            var cat = r["cat_id"];
            var cats = string.IsNullOrEmpty(cat) || cat == "0" ? null : Subtree(State.List("categories"), cat, false);
            var name = (r["search_name"] ?? "").Trim();
            return State.List("products").OfType<JsonObject>()
                .Where(p => (cats == null || cats.Contains((string)p["cat_id"])) && ((string)p["goods_name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(p =>
                {
                    var copy = p.DeepClone().AsObject();
                    copy["if_collect"] = CollectFlag(user, "2", (string)p["goods_id"]);
                    return copy;
                });
        }

        /// <summary>The ids of the category id and of every category under it (inside says the walk is already under it).</summary>
        static HashSet<string> Subtree(JsonArray level, string id, bool inside)
        {
            var ids = new HashSet<string>();
            foreach (var c in level.OfType<JsonObject>())
            {
                bool take = inside || (string)c["id"] == id;
                if (take) ids.Add((string)c["id"]);
                ids.UnionWith(Subtree(c["cat_id"] as JsonArray ?? new JsonArray(), id, take));
            }
            return ids;
        }
    }
}
