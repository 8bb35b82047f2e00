// Stand-in for the app server's saving endpoints: saving a design into the user's empty house or work (house_update)
// or as a new work (house_other), uploading a design's effect images and panoramas, and the design service's older
// upload and fetch of design content (design.example).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterSaveRoutes()
        {
            Route("api.example/app1/house/house_update", UpdateHouse);
            Route("api.example/app1/house/house_other", AddHouse);
            Route("api.example/app1/house/effect_add", AddEffect);
            Route("api.example/app1/house/panorama_add", AddPanorama);
            Route("design.example/shop2/index.php/home/api/uploadhousedesigncontent", UploadDesignContent);
            Route("design.example/shop2/index.php/api/gethousedesigncontent", FetchDesignContent);
        }

        /// <summary>The user's empty house, design or work with this house_id, or null.</summary>
        JsonObject OwnHouse(JsonObject user, string id)
        {
            string list;
            return OwnItem(user, id, out list);
        }

        /// <summary>Writes a saved design's fields into its list item and details: name, area, the description as
        /// outline and content, the styles (the first as style_id), the room counts, the district (qu_name from qu_id),
        /// the design (house_json), its products (good_ids) and the time of the save.</summary>
        void SaveFields(Req r, JsonObject item)
        {
            var id = (string)item["house_id"];
            foreach (var key in new[] { "name", "area", "shi_num", "ting_num", "wei_num", "chu_num", "qu_id" })
                item[key] = r[key] ?? "";
            item["outline"] = r["content"] ?? "";
            item["style_id"] = (r["style"] ?? "").Split(',')[0];
            var district = State.Find(State.List("areas"), "area_id", r["qu_id"] ?? "");
            item["qu_name"] = district == null ? "" : (string)district["qu_name"];
            item["update_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            var details = Details(id);
            foreach (var key in new[] { "content", "style", "house_json", "good_ids" })
                details[key] = r[key] ?? "";
        }

        /// <summary>A new work of the user's (in "works"), with its picture and the cover it has.</summary>
        JsonObject NewWork(JsonObject user, string id, string cover)
        {
            var work = new JsonObject
            {
                ["house_id"] = id, ["user_id"] = (string)user["user_id"], ["if_collect"] = "0",
                ["img_house"] = "images/work/" + id + ".png", ["effect_img_big"] = cover ?? "",
            };
            State.List("works").Add(work);
            return work;
        }

        /// <summary>Saves the design into the user's house_id: an empty house becomes a work of the user's (keeping its
        /// scene, effect images and cover), a work or design of the user's is saved over. 1000 without a name or for
        /// another's or an unknown house.</summary>
        object UpdateHouse(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var item = OwnHouse(user, r["house_id"]);
            if (item == null || string.IsNullOrEmpty(r["name"])) return Reply("1000", "参数错误");
            var empty = State.List("empty_houses");
            if (empty.Contains(item))
            {
                empty.Remove(item);
                item = NewWork(user, (string)item["house_id"], (string)item["effect_img_big"]);
            }
            SaveFields(r, item);
            return Reply("1001", "保存成功", new JsonObject { ["id"] = (string)item["house_id"], ["type"] = "5" });
        }

        /// <summary>Saves the design as a new work of the user's, in the scene of its house_json's house, with copies of the
        /// effect images and panoramas effect_ids and panorama_ids name (the first effect image its cover). 1000 without
        /// a name or house_json.</summary>
        object AddHouse(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            JsonNode json = null;
            try { json = JsonNode.Parse(r["house_json"] ?? ""); } catch (System.Text.Json.JsonException) { }
            var house = json == null ? null : json["housemessage"];
            if (house == null || string.IsNullOrEmpty(r["name"])) return Reply("1000", "参数错误");
            var id = State.NewId();
            var details = Details(id);
            var scene = (string)house["asset_win"] ?? "";
            Uri uri;
            details["asset_win"] = Uri.TryCreate(scene, UriKind.Absolute, out uri) ? uri.AbsolutePath.TrimStart('/') : scene;
            details["win_name"] = (string)house["win_name"];
            details["house_img_effect"] = Copies(user, "house_img_effect", "effect_id", r["effect_ids"]);
            details["house_img_panorama"] = Copies(user, "house_img_panorama", "panoram_id", r["panorama_ids"]);
            var first = details["house_img_effect"].AsArray().FirstOrDefault();
            SaveFields(r, NewWork(user, id, first == null ? null : (string)first["effect_img_big"]));
            return Reply("1001", "保存成功", new JsonObject { ["id"] = id, ["type"] = "5" });
        }

        /// <summary>Copies of the images (of the details' list) of the user's houses whose key is one of ids ("a,b").</summary>
        JsonArray Copies(JsonObject user, string list, string key, string ids)
        {
            var wanted = (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s != "").ToList();
            var found = DetailLists.SelectMany(name => State.List(name).OfType<JsonObject>())
                .Where(i => (string)i["user_id"] == (string)user["user_id"])
                .SelectMany(i => (Details((string)i["house_id"])[list] ?? new JsonArray()).AsArray().OfType<JsonObject>())
                .Where(image => wanted.Contains((string)image[key]));
            return new JsonArray(found.Select(image => image.DeepClone()).ToArray());
        }

        /// <summary>Adds the uploaded img_effect to the effect images of the user's house_id and answers its id and
        /// picture; 1000 without the file or for another's or an unknown house.</summary>
        object AddEffect(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var item = OwnHouse(user, r["house_id"]);
            if (item == null || !r.Files.ContainsKey("img_effect")) return Reply("1000", "参数错误");
            var id = State.NewId();
            var big = "images/effect/" + id + ".png";
            Effects((string)item["house_id"]).Add(new JsonObject { ["effect_id"] = id, ["effect_img_big"] = big, ["effect_img_small"] = "images/effect/" + id + "_s.png" });
            return Reply("1001", "保存成功", new JsonObject { ["house_id"] = (string)item["house_id"], ["effect_img_big"] = big, ["id"] = id, ["type"] = "effect" });
        }

        /// <summary>Adds a panorama (img_panorama_soure, with img_panorama as its small picture) to the panoramas of the
        /// user's house_id; 1000 without both files or for another's or an unknown house.</summary>
        object AddPanorama(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var item = OwnHouse(user, r["house_id"]);
            if (item == null || !r.Files.ContainsKey("img_panorama") || !r.Files.ContainsKey("img_panorama_soure")) return Reply("1000", "参数错误");
            var id = State.NewId();
            var houseId = (string)item["house_id"];
            var details = Details(houseId);
            if (!(details["house_img_panorama"] is JsonArray)) details["house_img_panorama"] = new JsonArray();
            var img = "images/panorama/" + id + ".png";
            details["house_img_panorama"].AsArray().Add(new JsonObject { ["panoram_id"] = id, ["panorama_img"] = img, ["panorama_img_small"] = "images/panorama/" + id + "_s.png" });
            return Reply("1001", "保存成功", new JsonObject { ["house_id"] = houseId, ["panorama_img"] = img, ["id"] = id, ["type"] = "panorama" });
        }

        static readonly string[] DesignContentFields = { "housdedesigncontentid", "userdefinename", "housename", "productid", "style", "pictures", "vrpictures", "description", "housedesigncontent", "userid" };

        /// <summary>The design service's upload (code "0" on success): stores the design content under its
        /// housdedesigncontentid (a new one when it has none) and answers the id and the address of its QR code.</summary>
        object UploadDesignContent(Req r)
        {
            if (string.IsNullOrEmpty(r["housedesigncontent"]) || string.IsNullOrEmpty(r["userid"])) return Reply("1", "缺少设计内容");
            var id = string.IsNullOrEmpty(r["housdedesigncontentid"]) ? State.NewId() : r["housdedesigncontentid"];
            var list = State.List("design_contents");
            var old = State.Find(list, "housdedesigncontentid", id);
            if (old != null) list.Remove(old);
            var content = new JsonObject();
            foreach (var key in DesignContentFields) content[key] = r[key == "productid" ? "modelid" : key] ?? "";
            content["housdedesigncontentid"] = id;
            list.Add(content);
            return Reply("0", "成功", new JsonObject { ["imageurl"] = "http://api.example/app1/qrcode/code_prduct?id=" + id + "&type=design", ["housdedesigncontentid"] = id });
        }

        /// <summary>The design service's fetch: the user's design content of that id (code "0"), else code "1".</summary>
        object FetchDesignContent(Req r)
        {
            var content = State.Find(State.List("design_contents"), "housdedesigncontentid", r["housdedesigncontentid"] ?? "");
            if (content == null || (string)content["userid"] != r["userid"]) return Reply("1", "没有这个设计");
            return Reply("0", "成功", content.DeepClone());
        }
    }
}
