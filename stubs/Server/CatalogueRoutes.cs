// Stand-in for the app server's furniture catalogue endpoints: the category tree.
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        void RegisterCatalogueRoutes()
        {
            Route("api.example/app1/furniture/category", Categories);
        }

        /// <summary>The category tree: top categories, their subcategories and theirs, each {id, name, cat_desc, cat_id}.</summary>
        object Categories(Req r)
        {
            if (Authed(r) == null) return NotLoggedIn();
            return Reply("1001", "成功", new JsonObject { ["list"] = State.List("categories").DeepClone() });
        }
    }
}
