using System.Linq;
using ElraNix;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The furniture catalogue of the left panel: the mall's categories, lists, search and favourites, the
    /// design list with the older catalogue, product cards and details, and the classified pictures.</summary>
    public class CatalogueTests
    {
        /// <summary>
        /// Path prefixes of the mall list and its sub-category popup, matched against the start of
        /// screen-dump lines.
        /// </summary>
        const string Mall = "Canvas/MainPage/LeftPanel/MallList/", Popup = Mall + "CategoryPopup/";

        /// <summary>The goods ids of the thumbnails of the shown cards of a list, in order.</summary>
        static string[] Thumbs(string screen, string grid)
        {
            // Keeps the lines under the grid path that hold an "/Image (" picture and takes the
            // text after the first '(' up to the first '_'; a line ending "Card0/Image
            // (501_thumb.png)" gives "501". The first '(' has to be the picture's, so a grid path
            // passed here must not contain one.
            return screen.Split('\n').Where(l => l.StartsWith(grid) && l.Contains("/Image ("))
                .Select(l => l.Substring(l.IndexOf('(') + 1).Split('_')[0]).ToArray();
        }

        static void OpenMall(System.Action beforeLogin = null)
        {
            StartWithoutFavouriteProducts();
            // Runs after the server reset in App.Start and before the login, so a seed edit made
            // here is what this login's category request is answered with.
            if (beforeLogin != null) beforeLogin();
            // a new start has no categories until its login's request brings them (not the test before's)
            CategorySystem.s_categorys = null;
            App.Login();
            App.Do("click Canvas/MainPage/LeftPanel/Mall");
            // UntilReal returns whether the condition came true before its wait ran out; asserting
            // on it makes a timeout fail here rather than at a later, less clear assertion.
            Assert.True(World.UntilReal(() => App.Screen().Contains("TopCategory")));
        }

        [Fact]
        public void CategoriesAfterLoginListOnlyTheChosenCategorysProductsInTheMall()
        {
            // a third sub-category of 卧室 too wide for the first row
            OpenMall(() => App.Server.State.Root["categories"][1]["cat_id"].AsArray()
                .Add(System.Text.Json.Nodes.JsonNode.Parse("{\"id\": \"23\", \"name\": \"儿童床书桌组合\", \"cat_desc\": \"\", \"cat_id\": []}")));
            // an earlier test's login thread may bring the categories first, without the third: the mall shows this login's
            Assert.True(World.UntilReal(() => CategorySystem.s_categorys[1].cat_id.Count == 3 && !CategorySystem.s_sourcedata_changed));
            var screen = App.Screen();
            Assert.Contains(Mall + "Categories/TopCategory(Clone)[1]/Text \"卧室\"", screen);
            // The grid holds four cards a page, so the first page shows goods 501 to 504.
            Assert.Equal(new[] { "501", "502", "503", "504" }, Thumbs(screen, Mall + "Products/Grid"));

            // the second level shows a moment after the click, over the category's lower edge, and stays while the
            // still pointer is over it
            screen = App.Do("mouse 140 432", "press 0", "release 0", "wait 1", "screen");
            // The goods changing from 501–504 to 516–519 shows the click chose another category;
            // the popup lays sub-categories out in rows, and the added wide name is the one
            // SubCategory clone in Row1.
            Assert.Equal(new[] { "516", "517", "518", "519" }, Thumbs(screen, Mall + "Products/Grid"));
            Assert.Contains(Popup + "Row0/SubCategory(Clone)[1]/Text \"衣柜\"", screen);
            Assert.Contains(Popup + "Row1/SubCategory(Clone)/Text \"儿童床书桌组合\"", screen);

            screen = App.Do("mouse 63 408", "press 0", "release 0", "wait 1", "screen");
            // The next click lists goods 521–524 and leaves no line under the popup path, so the
            // popup has closed.
            Assert.Equal(new[] { "521", "522", "523", "524" }, Thumbs(screen, Mall + "Products/Grid"));
            Assert.DoesNotContain(Popup, screen);

            // from the favourites (none yet) a category brings the products back
            Assert.Empty(Thumbs(App.Do("click " + Mall + "Products/Favourites", "screen"), Mall + "Products/Grid"));
            screen = App.Do("click " + Mall + "Categories/TopCategory(Clone)[2]", "screen");
            Assert.Equal(new[] { "526", "527", "528", "529" }, Thumbs(screen, Mall + "Products/Grid"));
        }

        [Fact]
        public void CategoryAndOrderCheckRequestsWithNoAnswerEndAsRequestedButNotParsed()
        {
            App.Start();
            // Dropped paths get no answer, so each request can report requested while parsed stays
            // false.
            App.Server.Dropped.Add("api.example/app1/furniture/category");
            App.Server.Dropped.Add("api.example/app1/order/order_buy_check");
            var category = new ElraNix.DataNotConfuser.Vroom_CategoryJsonRequest { user_id = "1", token = "t" };
            var check = new ElraNix.DataNotConfuser.Vroom_AoeKeyBuyJsonRequest_check { user_id = "1", token = "t" };
            category.DoRequestDatas(new System.Uri(UrlManager.GetFunitureCategoryUrl()));
            check.DoRequestDatas(new System.Uri(UrlManager.GetUrl_Vroom_AoeKeyBuy_check()));
            // Both requests run in the background; the test waits until both have been sent before
            // checking that neither reached parsing.
            Assert.True(World.UntilReal(() => category.requested && check.requested));
            Assert.False(category.parsed || check.parsed);
            Assert.False(World.Logged("Exception"));

            // a login's category request on its worker thread ends, after its 60 s wait, with no list and no throw
            // (first an earlier test's login thread, whose answer the frames above delivered, sets its list: it looks every 2 s)
            World.UntilReal(() => false, 2500);
            // Cleared so that the count line checked below comes from this login's request and not
            // from an earlier one.
            CategorySystem.s_categorys = null;
            bool enableLog = Debuger.EnableLog;
            // The count line is written through Debuger, so logging is switched on for the check
            // and put back afterwards.
            Debuger.EnableLog = true;
            CategorySystem.Login("1", "no answer");
            // The 70000 limit leaves room beyond the login request's 60 s wait.
            Assert.True(World.UntilReal(() => World.Logged("数据个数=0"), 70000));
            Debuger.EnableLog = enableLog;
        }

        [Fact]
        public void MallListPagesSearchesAndListsTheFavourites()
        {
            OpenMall();
            const string G = Mall + "Products/Grid", Bar = Mall + "Products/PageBar/";
            // Next moves the grid to the second page, goods 505–508.
            Assert.Equal(new[] { "505", "506", "507", "508" }, Thumbs(App.Do("click " + Bar + "Next", "screen"), G));

            var screen = App.Do("type " + Mall + "Search/Keyword 皮沙发", "click " + Mall + "Search/Go", "screen");
            // The search starts again at page one with its own hits, 506–509, and its second page
            // holds only 510, so five goods match.
            Assert.Equal(new[] { "506", "507", "508", "509" }, Thumbs(screen, G));
            Assert.Equal(new[] { "510" }, Thumbs(App.Do("click " + Bar + "Next", "screen"), G));
            // a new search starts at its first page
            screen = App.Do("type " + Mall + "Search/Keyword 茶几", "click " + Mall + "Search/Go", "screen");
            Assert.Equal(new[] { "511", "512", "513", "514" }, Thumbs(screen, G));
            screen = App.Do("type " + Mall + "Search/Keyword 无此商品", "click " + Mall + "Search/Go", "screen");
            Assert.Empty(Thumbs(screen, G));
            // With no hits the grid is empty and no page bar is shown at all.
            Assert.DoesNotContain(Bar, screen);

            screen = App.Do("type " + Mall + "Search/Keyword 沙发", "click " + Mall + "Search/Go", "click " + G + "/Card1/Favor", "click " + G + "/Card3/Favor", "screen");
            Assert.Contains(G + "/Card1/Favor/Text \"已收藏\"", screen);
            screen = App.Do("click " + Mall + "Products/Favourites", "screen");
            // Cards 1 and 3 of that search held goods 502 and 504, so the favourites view lists
            // just those, in that order, each marked as favoured.
            Assert.Equal(new[] { "502", "504" }, Thumbs(screen, G));
            Assert.Contains(G + "/Card0/Favor/Text \"已收藏\"", screen);
        }

        [Fact]
        public void AMallSearchWhoseRequestIsDroppedKeepsTheShownCards()
        {
            OpenMall();
            // Dropped after the mall has loaded, so the search gets no answer and the grid must
            // keep its first page, 501–504.
            App.Server.Dropped.Add("api.example/app1/furniture/furniture_list");
            var screen = App.Do("type " + Mall + "Search/Keyword 皮沙发", "click " + Mall + "Search/Go", "screen");
            Assert.Equal(new[] { "501", "502", "503", "504" }, Thumbs(screen, Mall + "Products/Grid"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void DesignListFollowsTheOlderCatalogueTypesAndLabelsAndListsTheFavouritesOfAType()
        {
            StartWithoutFavouriteProducts();
            App.Login();
            const string L = "Canvas/MainPage/LeftPanel/DesignList/", G = L + "Products/Grid";
            var screen = App.Screen();
            Assert.Equal(new[] { "501", "502", "503", "504" }, Thumbs(screen, G));
            // Before a design is opened the list shows "1/9" pages; after opening one it shows
            // "1/4", the first type of the older catalogue.
            Assert.Contains(L + "Products/PageBar/Page \"1/9\"", screen);
            screen = App.Do("click " + G + "/Card0/Details", "screen");
            Assert.Contains("Canvas/MainPage/LeftPanel/Details/Title \"北欧之家布艺沙发1号\"", screen);

            // an opened design loads the categories (DesignUI.InitUI); the first type is chosen
            const string P = "Canvas/MainPage/DetailPanel/Panel/Scene/";
            // Goes back from the details, opens the first hot design, downloads it, waits a second
            // and enters it.
            screen = App.Do("click Canvas/MainPage/LeftPanel/Details/Back", "click DesignTab", "click Canvas/MainPage/Lists/Designs/Hot/Grid/Card0/Image",
                "click " + P + "Download", "wait 1", "click " + P + "Container/Design", "screen");
            Assert.Contains(L + "Products/PageBar/Page \"1/4\"", screen);
            Assert.Contains(L + "Categories/Labels/AdaptiveLabel(Clone)/Text \"沙发\"", screen);
            screen = App.Do("click " + L + "Categories/MoreButton", "click " + L + "Categories/More/Labels0/AdaptiveLabel(Clone)", "screen");
            // Choosing a label from the More panel lists its goods, 511–514, and closes the panel.
            Assert.Equal(new[] { "511", "512", "513", "514" }, Thumbs(screen, G));
            Assert.DoesNotContain(L + "Categories/More/", screen);
            screen = App.Do("click " + L + "Types/Type1", "click " + L + "Products/PageBar/Next", "screen");
            // Type 1's second page is goods 520–523, and type 1's second label is now shown.
            Assert.Equal(new[] { "520", "521", "522", "523" }, Thumbs(screen, G));
            Assert.Contains(L + "Categories/Labels/AdaptiveLabel(Clone)[1]/Text \"衣柜\"", screen);

            // the favourites tab lists the favourites of the chosen type
            screen = App.Do("click " + L + "Types/Type0", "click " + G + "/Card1/Favor", "click " + L + "Products/Favourites", "screen");
            // Only card 1 of type 0 was favoured, so type 0's favourites hold goods 502 alone;
            // type 1 then shows no favourites and no page bar.
            Assert.Equal(new[] { "502" }, Thumbs(screen, G));
            Assert.Contains(G + "/Card0/Favor/Text \"已收藏\"", screen);
            screen = App.Do("click " + L + "Types/Type1", "screen");
            Assert.Empty(Thumbs(screen, G));
            Assert.DoesNotContain(L + "Products/PageBar", screen);
        }

        [Fact]
        public void DesignListDetailsAndCategoriesWhoseRequestsAreDroppedKeepWhatTheyShowed()
        {
            StartWithoutFavouriteProducts();
            App.Login();
            const string L = "Canvas/MainPage/LeftPanel/DesignList/", G = L + "Products/Grid", P = "Canvas/MainPage/DetailPanel/Panel/Scene/";
            // With the list and detail requests dropped, Next and Details get no answer: the grid
            // stays on 501–504, yet the details panel still shows its Back button.
            App.Server.Dropped.Add("api.example/app1/furniture/furniture_list");
            App.Server.Dropped.Add("api.example/app1/furniture/furniture_detail");
            var screen = App.Do("click " + L + "Products/PageBar/Next", "click " + G + "/Card0/Details", "screen");
            Assert.Equal(new[] { "501", "502", "503", "504" }, Thumbs(screen, G));
            Assert.Contains("Canvas/MainPage/LeftPanel/Details/Back <Button>", screen);
            // the categories an opened design loads; its placed furniture's details load as usual
            App.Server.Dropped.Clear();
            App.Server.Dropped.Add("api.example/app1/furniture/category");
            screen = App.Do("click Canvas/MainPage/LeftPanel/Details/Back", "click DesignTab", "click Canvas/MainPage/Lists/Designs/Hot/Grid/Card0/Image",
                "click " + P + "Download", "wait 1", "click " + P + "Container/Design", "screen");
            // The design page still opens, with its Exit button, though no category labels appear.
            Assert.Contains("Canvas/MainPage/DesignPage/Exit <Button>", screen);
            Assert.DoesNotContain(L + "Categories/Labels/", screen);
            Assert.False(World.Logged("Exception"));
        }

        /// <summary>The start, with alice's seed favourite products taken away so that the lists show only what a test favours.</summary>
        static void StartWithoutFavouriteProducts()
        {
            App.Start();
            var favourites = App.Server.State.List("favorites");
            // ToList collects the matches first, because removing from the JSON array while
            // enumerating it would break the enumeration; user "1" with type "2" are the same
            // entries Favourite checks.
            foreach (var f in favourites.OfType<System.Text.Json.Nodes.JsonObject>().Where(f => (string)f["user_id"] == "1" && (string)f["type"] == "2").ToList())
                favourites.Remove(f);
        }

        static bool Favourite(string goodsId)
        {
            return App.Server.State.List("favorites").OfType<System.Text.Json.Nodes.JsonObject>()
                .Any(f => (string)f["user_id"] == "1" && (string)f["type"] == "2" && (string)f["id"] == goodsId);
        }

        [Fact]
        public void ProductDetailsShowNamePriceSizeAndPicturesAndFavourTheProduct()
        {
            OpenMall();
            const string Info = Mall + "SmallInfo/", D = "Canvas/MainPage/LeftPanel/Details/";
            var screen = App.Do("click " + Mall + "Products/Grid/Card2/Info", "screen");
            Assert.Contains(Info + "Name \"全友家居布艺沙发3号\"", screen);
            Assert.Contains(Info + "Size \"尺寸：220cm*90cm*85cm\"", screen);
            // The small info panel shows the thumbnail, while the details panel below shows the
            // first full picture, 503_1.png.
            Assert.Contains(Info + "Image (503_thumb.png)", screen);

            screen = App.Do("click " + Info + "Details", "screen");
            Assert.Contains(D + "Title \"全友家居布艺沙发3号\"", screen);
            Assert.Contains(D + "Price \"￥ 3100\"", screen);
            Assert.Contains(D + "VipPrice \"￥ 3000\"", screen);
            Assert.Contains(D + "Brand \"品牌：全友家居\"", screen);
            Assert.Contains(D + "Image (503_1.png)", screen);
            Assert.Contains(D + "Favor/Text \"收藏\"", screen);
            Assert.Contains(D + "Favor/Text \"已收藏\"", App.Do("click " + D + "Favor", "screen"));
            // Each click on Favor toggles: the first adds goods 503 to the server's favourites,
            // the second takes it away.
            Assert.True(Favourite("503"));
            App.Do("click " + D + "Favor");
            Assert.False(Favourite("503"));
            // Back closes the details panel fully, leaving no line under its path.
            Assert.DoesNotContain(D, App.Do("click " + D + "Back", "screen"));

            // the older details, as a favourite product's card opens them
            const string O = "Canvas/MainPage/Lists/ProductDetails/";
            // Called directly on the older details UI with goods id "501"; the one-second wait
            // lets its answer arrive before the dump.
            VRRoomMainUI.instance.m_ProductDetailsUI.loadDataById("501", 2);
            screen = App.Do("wait 1", "screen");
            Assert.Contains(O + "Title \"北欧之家布艺沙发1号\"", screen);
            // The older panel shows the price as a bare number, where the mall's details show "￥
            // 3100".
            Assert.Contains(O + "Price \"2200\"", screen);
            Assert.Contains(O + "Image (501_1.png)", screen);
            Assert.Contains(O + "Pictures/Container/ProductPicture[1]/Icon <Button> (501_2s.png)", screen);
            Assert.Contains(O + "Favor/Text \"收藏\"", screen);
            App.Do("click " + O + "Favor");
            Assert.True(Favourite("501"));
            Assert.DoesNotContain(O, App.Do("click " + O + "Back", "screen"));
        }

        [Fact]
        public void ProductCardsShowThumbnailAndFavouriteMarkAndFavourTheProduct()
        {
            StartWithoutFavouriteProducts();
            App.Login();
            // Card0 of the design list and Card0 of the mall; both show goods 501.
            const string V1 = "Canvas/MainPage/LeftPanel/DesignList/Products/Grid/Card0/", V2 = Mall + "Products/Grid/Card0/";
            var screen = App.Screen();
            Assert.Contains(V1 + "Name \"北欧之家布艺沙发1号\"", screen);
            Assert.Contains(V1 + "Price \"￥ 2200\"", screen);
            Assert.Contains(V1 + "Image (501_thumb.png)", screen);
            Assert.Contains(V1 + "Favor/Text \"收藏\"", screen);
            Assert.Contains(V1 + "Favor/Text \"已收藏\"", App.Do("click " + V1 + "Favor", "screen"));
            // Favouring in the design list is saved on the server, so the mall's card for the same
            // goods shows it as favoured and a click there takes it away again.
            Assert.True(Favourite("501"));

            screen = App.Do("click Canvas/MainPage/LeftPanel/Mall", "screen");
            Assert.Contains(V2 + "Image (501_thumb.png)", screen);
            Assert.Contains(V2 + "Favor/Text \"已收藏\"", screen);
            Assert.Contains(V2 + "Favor/Text \"收藏\"", App.Do("click " + V2 + "Favor", "screen"));
            Assert.False(Favourite("501"));

            // shown again, the cards fetch their thumbnails from the mall again
            screen = App.Do("click Canvas/MainPage/LeftPanel/Design", "click Canvas/MainPage/LeftPanel/Mall", "screen");
            Assert.Contains(V2 + "Image (501_thumb.png)", screen);
            // Thumbnails come from the mall's goods image path, and none are asked for under the
            // API host's goods image path.
            Assert.Contains("mall.example/images/goods/501_thumb.png", App.Server.Requests);
            Assert.DoesNotContain(App.Server.Requests, r => r.StartsWith("api.example/images/goods/"));
        }

        [Fact]
        public void ClassifiedPicturesListThePicturesOfAPlaceAndTypeTwoARow()
        {
            StartWithoutFavouriteProducts();
            App.Login();
            const string L = "Canvas/MainPage/LeftPanel/DesignList/", Rows = L + "Pictures/Container/ClassifyPictureRow";
            var screen = App.Do("click " + L + "Places/Place0", "screen");
            // Choosing Place0 shows that place's types.
            Assert.Contains(L + "Classify/Type1/Text \"茶几\"", screen);
            screen = App.Do("click " + L + "Classify/Type0", "screen");
            Assert.Contains(Rows + "[0]/Picture0/Name \"山水长卷\"", screen);
            Assert.Contains(Rows + "[0]/Picture1/Name \"向日葵\"", screen);
            Assert.Contains(Rows + "[1]/Picture0/Icon (P103_icon.png)", screen);
            // Three pictures at two a row give a full first row and a second row holding only
            // Picture0.
            Assert.DoesNotContain(Rows + "[1]/Picture1", screen);

            screen = App.Do("click " + L + "Places/Place1", "click " + L + "Classify/Type0", "screen");
            Assert.Contains(Rows + "/Picture1/Name \"星空\"", screen);
            Assert.Contains(Rows + "/Picture0/Icon (P201_icon.png)", screen);
            // Place1's type 0 has two pictures: one row, written without an index, and no row [1].
            Assert.DoesNotContain(Rows + "[1]", screen);
        }
    }
}
