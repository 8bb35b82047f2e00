// Stand-in for the app server's list endpoints: houses and the house search, house styles, hot keywords, designs (all
// of them, and each owner's person library), works, bought designs, and deleting designs and works.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterListRoutes()
        {
            Route("api.example/app1/house/house_list", HouseList);
            Route("api.example/app1/house/house_style", HouseStyles);
            Route("api.example/app1/house/hot_keywords", HotKeywords);
            Route("api.example/app1/virtual/virtual_list", r => Listed(r, "designs", false));
            Route("api.example/app1/virtual/person_virtual", r => Listed(r, "designs", true));
            Route("api.example/app1/virtual/virtual_more_del", r => RemoveMine(r, "designs"));
            Route("api.example/app1/design/design_list", r => Listed(r, "works", true));
            Route("api.example/app1/design/design_more_del", r => RemoveMine(r, "works"));
            Route("api.example/app1/design/design_buyts", r => Listed(r, "bought_designs", true));
        }

        /// <summary>Houses filtered by search_name, search_style, area ("min-max", max open when empty), area_id and
        /// shi_num, each with its district's qu_name.</summary>
        object HouseList(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var area = (r["area"] ?? "").Split('-');
            var houses = Filtered(r, State.List("houses").OfType<JsonObject>())
                .Where(h => Matches(r["area_id"], h["area_id"]) && Matches(r["shi_num"], h["shi_num"]))
                .Where(h => area.Length != 2 || Within((string)h["area"], area[0], area[1]))
                .Select(h =>
                {
                    var copy = h.DeepClone().AsObject();
                    var district = State.Find(State.List("areas"), "area_id", (string)h["area_id"]);
                    copy["qu_name"] = district == null ? "" : (string)district["qu_name"];
                    copy["if_collect"] = CollectFlag(user, "1", (string)h["house_id"]);
                    return copy;
                });
            return Paged(r, houses);
        }

        /// <summary>The house styles, {style_id, style_name}.</summary>
        object HouseStyles(Req r)
        {
            if (Authed(r) == null) return NotLoggedIn();
            return Reply("1001", "成功", State.List("house_styles").DeepClone());
        }

        /// <summary>The hot keywords of the area_id (all of them without one), {keywords}; 1002 when there are none.</summary>
        object HotKeywords(Req r)
        {
            if (Authed(r) == null) return NotLoggedIn();
            var words = State.List("hot_keywords").OfType<JsonObject>().Where(k => Matches(r["area_id"], k["area_id"]))
                .Select(k => (JsonNode)new JsonObject { ["keywords"] = (string)k["keywords"] }).ToArray();
            return words.Length == 0 ? Reply("1002", "没有热门关键字") : Reply("1001", "成功", new JsonArray(words));
        }

        /// <summary>A list of the state (only the user's items when mine), filtered by search_name and search_style and paged.</summary>
        object Listed(Req r, string list, bool mine)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var items = State.List(list).OfType<JsonObject>().Where(i => !mine || (string)i["user_id"] == (string)user["user_id"]);
            if (list == "designs")
                items = items.Select(i => { var copy = i.DeepClone().AsObject(); copy["if_collect"] = CollectFlag(user, "3", (string)i["house_id"]); return copy; });
            return Paged(r, Filtered(r, items));
        }

        /// <summary>Deletes the user's items whose house_id is in house_ids ("a,b,c"); 1000 when none is the user's.</summary>
        object RemoveMine(Req r, string list)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var ids = (r["house_ids"] ?? "").Split(',').Select(s => s.Trim()).ToList();
            var items = State.List(list);
            var gone = items.OfType<JsonObject>().Where(i => (string)i["user_id"] == (string)user["user_id"] && ids.Contains((string)i["house_id"])).ToList();
            if (gone.Count == 0) return Reply("1000", "没有可删除的内容");
            foreach (var i in gone) items.Remove(i);
            return Reply("1001", "删除成功");
        }

        static IEnumerable<JsonObject> Filtered(Req r, IEnumerable<JsonObject> items)
        {
            var name = (r["search_name"] ?? "").Trim();
            return items.Where(i => ((string)i["name"] ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 && Matches(r["search_style"], i["style_id"]));
        }

        /// <summary>An empty or missing filter matches everything.</summary>
        static bool Matches(string filter, JsonNode value) { return string.IsNullOrEmpty(filter) || filter == (string)value; }

        static bool Within(string value, string min, string max)
        {
            double v, lo, hi;
            if (!double.TryParse(value, out v)) return false;
            return (!double.TryParse(min, out lo) || v >= lo) && (!double.TryParse(max, out hi) || v < hi);
        }

        /// <summary>One page of the items with their count; 1002 when the page holds nothing.</summary>
        static object Paged(Req r, IEnumerable<JsonObject> items)
        {
            var all = items.Cast<JsonNode>().ToList();
            var page = State.Page(all, r.Int("page", 0), r.Int("page_num", 20));
            if (page.Count == 0) return Reply("1002", "没有查询到");
            return Reply("1001", "成功", new JsonObject { ["count"] = all.Count.ToString(), ["total_num"] = all.Count.ToString(), ["list"] = page });
        }
    }
}
