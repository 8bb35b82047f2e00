/*
 * Holds the category tree fetched from a server and the filtered list the catalogue shows. Each
 * login event with a new user id or token starts a background thread that requests the tree and
 * sets s_sourcedata_changed. DoSelected and DoSearch store the chosen node or the search key and
 * rebuild s_ShowingProducts, then set s_ShowingProducts_changed.
 */
using System.Collections.Generic;
using UnityEngine;
using ElraNix;
using System.Linq;

public class CategorySystem
{
    public static List<CategoryItem> s_categorys = null;

    public static string s_user_id = string.Empty;
    public static string s_token = string.Empty;


    public static List<CategoryItem> s_ShowingProducts = new List<CategoryItem>();

    public static bool s_ShowingProducts_changed = false;


    /// <summary>
    /// Registers the login handler when the runtime starts.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void stateInit()
    {
        LoginUI.OnAnyLoginEvent += LoginUI_OnAnyLoginEvent;
    }

    private static void LoginUI_OnAnyLoginEvent(object sender, LoginUI.LoginArgs e)
    {
        Login(e.userData.data.user_id, e.userData.data.token);
    }

    public static void Login(string user_id, string token)
    {
        // A repeat login with the same id and token makes no new request.
        if (s_user_id == user_id && s_token == token)
        {
            return;
        }

        s_user_id = user_id;
        s_token = token;

        // The request runs on a new thread, so Login returns at once; the result is signalled only
        // through s_sourcedata_changed.
        new System.Threading.Thread(() =>
        {
            Debuger.Log("开始请求");
            var serializer = ElraNix.DataNotConfuser.Vroom_CategoryJsonRequest.DoRequestDatas(
           new System.Uri(UrlManager.GetFunitureCategoryUrl()),
           user_id,
           token
             ,60000);
            // On a null result, s_categorys keeps its old value, which may still be null.
            if (serializer != null)
            {
                s_categorys = serializer.data.data.list;
                s_sourcedata_changed = true;
            }
            Debuger.Log("请求完成  数据个数=" + (s_categorys != null ? s_categorys.Count : 0));
        }
             ).Start();
    }

    public static bool s_sourcedata_changed = false;

    private static CategoryItem selectedRoot = null;

    private static string searchKey = string.Empty;

    public static void DoSelected(CategoryItem root)
    {
        selectedRoot = root;
        DoSelectedAndSearch(root, searchKey);
        Debuger.Log("选择了标签");
    }

    public static void DoSearch(string key)
    {
        searchKey = key;
        DoSelectedAndSearch(selectedRoot, searchKey);
        Debuger.Log("进行了检索");
    }


    /// <summary>
    /// The tree has three levels: top categories, their subcategories, and products. A null root
    /// collects every product in the tree, a top-level root collects its grandchildren, and any
    /// other node collects its direct children.
    /// </summary>
    public static void DoSelectedAndSearch(CategoryItem root, string searchKey)
    {
        // The flag is cleared first and set again only after the new list is assigned.
        s_ShowingProducts_changed = false;

        var products = new List<CategoryItem>();
        var matches = new List<CategoryItem>();

        if (root == null)
        {
            if (s_categorys != null)
            {
                foreach (var s in s_categorys)
                {
                    foreach (var ss in s.cat_id)
                    {
                        foreach (var product in ss.cat_id)
                        {
                            products.Add(product);
                        }
                    }
                }
            }
        }
        else if (s_categorys.Contains(root))
        {
            foreach (var s in root.cat_id)
            {
                foreach (var ss in s.cat_id)
                {
                    products.Add(ss);
                }
            }
        }
        else
        {
            foreach (var ss in root.cat_id)
            {
                products.Add(ss);
            }
        }

        // With no search key, every item passes the filter; otherwise the loop below keeps the
        // name matches.
        if (searchKey == string.Empty || searchKey == null)
        {
            matches = products;
        }
        else
        {
            foreach (var product in products)
            {
                // Matching compares whole names exactly and is case-sensitive: "sofa" matches
                // neither "Sofa" nor "sofa bed".
                if (product.name == searchKey)
                {
                    matches.Add(product);
                }
            }
        }
        s_ShowingProducts = matches;

        s_ShowingProducts_changed = true;
    }

}
