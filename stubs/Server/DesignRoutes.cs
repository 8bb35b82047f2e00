// Stand-in for the app server's design-mode endpoints: a product model's asset bundle (the stand-in format, built from
// the product's size) on the assets host, and the empty house a design opened in the design mode is saved into.
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterDesignRoutes()
        {
            Route("assets.example/windows54/*", ModelBundle);
            Route("api.example/app1/house/house_empty", EmptyHouse);
        }

        /// <summary>The model bundle of the product whose model_name the file is named after: a prefab of that name, a box in
        /// millimetres (the app shows models at 1/1000) sized from the specifications' "W cm*D cm*H cm", standing on its
        /// origin, with a box mesh, a renderer and a box collider; 404 for a model no product has.</summary>
        object ModelBundle(Req r)
        {
            var name = System.IO.Path.GetFileNameWithoutExtension(r.Path);
            var product = State.List("products").OfType<JsonObject>().FirstOrDefault(p => (string)p["model_name"] == name);
            if (product == null)
                return new Raw { Data = Encoding.UTF8.GetBytes("no such model: " + r.Path), ContentType = "text/plain", Status = 404 };
            var mm = Regex.Matches((string)product["specifications"], @"[\d.]+").Select(m => double.Parse(m.Value) * 10).ToArray();
            double w = mm[0], d = mm[1], h = mm[2];
            var prefab = new JsonObject
            {
                ["name"] = name,
                ["components"] = new JsonArray(
                    new JsonObject { ["type"] = "UnityEngine.MeshFilter", ["sharedMesh"] = new JsonObject { ["box"] = new JsonArray(0, h / 2, 0, w, h, d) } },
                    new JsonObject { ["type"] = "UnityEngine.MeshRenderer" },
                    new JsonObject { ["type"] = "UnityEngine.BoxCollider", ["center"] = new JsonArray(0, h / 2, 0), ["size"] = new JsonArray(w, h, d) })
            };
            var bundle = new JsonObject { ["name"] = name, ["prefabs"] = new JsonObject { [name] = prefab } };
            return new Raw { Data = Encoding.UTF8.GetBytes(bundle.ToJsonString()), ContentType = "application/octet-stream" };
        }

        /// <summary>Makes the user a new, empty house from the house, design or work house_id (in "empty_houses", with that
        /// house's scene and style in its details) and answers its house_id; 1000 for an unknown house_id.</summary>
        object EmptyHouse(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            string list;
            if (DetailItem(r["house_id"] ?? "", out list) == null) return Reply("1000", "参数错误");
            var id = State.NewId();
            State.List("empty_houses").Add(new JsonObject { ["house_id"] = id, ["user_id"] = (string)user["user_id"], ["from_house_id"] = r["house_id"] });
            var from = Details(r["house_id"]);
            var details = Details(id);
            foreach (var key in new[] { "style", "asset_win", "win_name" })
                details[key] = from[key] == null ? null : from[key].DeepClone();
            return Reply("1001", "成功", new JsonObject { ["house_id"] = id });
        }
    }
}
