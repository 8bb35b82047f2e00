// Stand-in for the app server's detail endpoints: a house's, design's or work's details (its list item with what
// "house_details" adds: description, saved design, scene bundle, effect images and panoramas), QR codes, setting a
// work's cover, deleting an effect image, moving a work to the owner's showroom, and the houses' scene bundles.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        /// <summary>The lists whose items have details, and the favourite type of each ("1" house, "3" design); the user's
        /// empty houses a design is saved into have details too.</summary>
        static readonly string[] DetailLists = { "houses", "designs", "works", "bought_designs", "empty_houses" };

        void RegisterDetailRoutes()
        {
            Route("api.example/app1/house/house_detail", HouseDetail);
            Route("api.example/app1/qrcode/code_prduct", QRCode);
            Route("api.example/app1/virtual/cover_setup", SetCover);
            Route("api.example/app1/virtual/effect_del", DeleteEffect);
            Route("api.example/app1/design/design_to_virtual", WorkToShowroom);
            Route("api.example/assets/scenes/win/*", SceneBundle);
        }

        /// <summary>The list item with this house_id and the name of its list, or null.</summary>
        JsonObject DetailItem(string id, out string list)
        {
            foreach (var name in DetailLists)
            {
                var item = State.Find(State.List(name), "house_id", id);
                if (item != null) { list = name; return item; }
            }
            list = null;
            return null;
        }

        /// <summary>The "house_details" entry of a house_id (made empty when the seed has none).</summary>
        JsonObject Details(string id)
        {
            if (!(State.Root["house_details"] is JsonObject)) State.Root["house_details"] = new JsonObject();
            var all = State.Root["house_details"].AsObject();
            if (!(all[id] is JsonObject)) all[id] = new JsonObject();
            return all[id].AsObject();
        }

        JsonArray Effects(string id)
        {
            var d = Details(id);
            if (!(d["house_img_effect"] is JsonArray)) d["house_img_effect"] = new JsonArray();
            return d["house_img_effect"].AsArray();
        }

        /// <summary>1000 without house_id, 1002 for an unknown one, else 1001 with house_mes (the list item, its
        /// district and the details' fields; a work's update_time as the date shown), if_collect and the effect
        /// images and panoramas.</summary>
        object HouseDetail(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var id = r["house_id"];
            if (string.IsNullOrEmpty(id)) return Reply("1000", "参数错误");
            string list;
            var item = DetailItem(id, out list);
            if (item == null) return Reply("1002", "没有查询到");
            var details = Details(id);
            var mes = item.DeepClone().AsObject();
            mes.Remove("user_id");
            mes.Remove("if_collect");
            if (list == "houses")
            {
                var district = State.Find(State.List("areas"), "area_id", (string)item["area_id"]);
                mes["qu_name"] = district == null ? "" : (string)district["qu_name"];
                mes["qu_id"] = (string)item["area_id"];
            }
            foreach (var key in new[] { "content", "style", "asset_win", "win_name", "house_json" })
                mes[key] = details[key] == null ? null : details[key].DeepClone();
            long time;
            if (list == "works" && long.TryParse((string)item["update_time"], out time))
                mes["update_time"] = "最后修改时间：" + DateTimeOffset.FromUnixTimeSeconds(time).ToOffset(TimeSpan.FromHours(8)).ToString("yyyy-MM-dd");
            var data = new JsonObject
            {
                ["house_mes"] = mes,
                ["if_collect"] = CollectFlag(user, list == "houses" ? "1" : "3", id),
                ["house_img_effect"] = (details["house_img_effect"] ?? new JsonArray()).DeepClone(),
                ["house_img_panorama"] = (details["house_img_panorama"] ?? new JsonArray()).DeepClone(),
            };
            return Reply("1001", "成功", data);
        }

        /// <summary>The QR code of an id and type (house, effect, panorama, ...): a blank 128x128 PNG; 404 without them.</summary>
        object QRCode(Req r)
        {
            if (string.IsNullOrEmpty(r["id"]) || string.IsNullOrEmpty(r["type"]))
                return new Raw { Data = System.Text.Encoding.UTF8.GetBytes("no id or type"), ContentType = "text/plain", Status = 404 };
            return new Raw { Data = Images.QRCode, ContentType = "image/png" };
        }

        /// <summary>The design, work or bought design with this house_id when it is the user's, else null.</summary>
        JsonObject OwnItem(JsonObject user, string id, out string list)
        {
            var item = DetailItem(id ?? "", out list);
            return item != null && (string)item["user_id"] == (string)user["user_id"] ? item : null;
        }

        /// <summary>Makes the effect image the cover of the user's design or work: it goes first among the effect
        /// images and the list item shows it. 1000 for another's or unknown house, 1002 for an effect it does not have.</summary>
        object SetCover(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            string list;
            var item = OwnItem(user, r["house_id"], out list);
            if (item == null || string.IsNullOrEmpty(r["effect_id"])) return Reply("1000", "参数错误");
            var effects = Effects((string)item["house_id"]);
            var effect = State.Find(effects, "effect_id", r["effect_id"]);
            if (effect == null) return Reply("1002", "没有这张效果图");
            effects.Remove(effect);
            effects.Insert(0, effect);
            item["effect_img_big"] = (string)effect["effect_img_big"];
            return Reply("1001", "设置封面成功");
        }

        /// <summary>Deletes an effect image of the user's design or work; 1003 for its cover (the first), 1002 when no
        /// house of the user's has it.</summary>
        object DeleteEffect(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var effectId = r["effect_id"];
            if (string.IsNullOrEmpty(effectId)) return Reply("1000", "参数错误");
            foreach (var name in DetailLists)
                foreach (var item in State.List(name).OfType<JsonObject>().Where(i => (string)i["user_id"] == (string)user["user_id"]))
                {
                    var effects = Effects((string)item["house_id"]);
                    var effect = State.Find(effects, "effect_id", effectId);
                    if (effect == null) continue;
                    if (effects.IndexOf(effect) == 0) return Reply("1003", "封面图片不能删除");
                    effects.Remove(effect);
                    return Reply("1001", "删除成功");
                }
            return Reply("1002", "没有这张效果图");
        }

        /// <summary>Moves the user's work to the user's showroom (the person library's designs), keeping its details;
        /// 1000 when it is no work of the user's.</summary>
        object WorkToShowroom(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            string list;
            var item = OwnItem(user, r["house_id"], out list);
            if (item == null || list != "works") return Reply("1000", "没有这个作品");
            State.List("works").Remove(item);
            var design = item.DeepClone().AsObject();
            design.Remove("update_time");
            State.List("designs").Add(design);
            return Reply("1001", "转移成功");
        }

        /// <summary>A house's scene bundle (the stand-in format) from bundles/scenes beside the seed; 404 when there is none.</summary>
        object SceneBundle(Req r)
        {
            var file = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "bundles", "scenes", Path.GetFileName(r.Path));
            if (!File.Exists(file))
                return new Raw { Data = System.Text.Encoding.UTF8.GetBytes("no such bundle: " + r.Path), ContentType = "text/plain", Status = 404 };
            return new Raw { Data = File.ReadAllBytes(file), ContentType = "application/octet-stream" };
        }
    }
}
