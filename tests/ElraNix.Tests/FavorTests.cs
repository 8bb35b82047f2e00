/*
 * Drives the app's favourites page through scripted clicks and reads back the text screen dump.
 * The tests check the names on each list's cards against the seeded favourites, and the server's
 * stored favourites after deletions. Open starts the app, logs in, opens MyFavor and runs extra
 * clicks under the FavorPage before taking a screen. Names and CardOf parse that dump, Page slices
 * the expected names into two-card pages, and FavorIds reads the server state. Several tests add
 * request paths to the server's Dropped set to check that a list or detail with no response keeps
 * what it showed and logs no exception.
 */
using System.Linq;
using System.Text.Json.Nodes;
using ElraNix.ImageList;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    public class FavorTests
    {
        /// <summary>
        /// This prefix begins every FavorPage path in the dump and in click commands, so lists and
        /// buttons are named relative to it.
        /// </summary>
        const string F = "Canvas/MainPage/FavorPage/";

        /// <summary>alice's seeded favourites of each type, newest first: ids and the names their cards show.</summary>
        static readonly string[][] Houses = { new[] { "103", "104", "105", "106", "107", "108" },
            new[] { "阳光小区C1", "阳光小区C2", "江景花园D3", "世纪苑E1", "世纪苑E2", "江景花园F1" } };
        /// <summary>
        /// Row 0 holds ids and row 1 card names, index by index. When a favourite is deleted, the
        /// tests remove the same index from both rows.
        /// </summary>
        static readonly string[][] Designs = { new[] { "203", "205", "206", "207", "208", "209", "210" },
            new[] { "新中式雅居", "北欧清新三居", "现代极简两居", "新中式茶室", "北欧白色一居", "现代灰调两居", "新中式四居" } };
        static readonly string[][] Products = { new[] { "505", "510", "515", "520", "525", "530", "535" },
            new[] { "曲美家居布艺沙发5号", "曲美家居皮沙发5号", "曲美家居实木茶几5号", "曲美家居双人床5号", "曲美家居推拉门衣柜5号", "曲美家居圆餐桌5号", "曲美家居实木餐椅5号" } };

        /// <summary>The names on the shown cards of a favourites list (a path under the FavorPage), in the order they show.</summary>
        static string[] Names(string screen, string list)
        {
            // Only lines whose path starts with the list's Grid/Card and contain /Name count, so
            // the pager and other text of the list are ignored.
            var prefix = F + list + "/Grid/Card";
            // The text after the line's first quote, with the closing quote trimmed, is cut at its
            // first space, so only the first word of a spaced name is kept.
            return screen.Split('\n').Where(l => l.StartsWith(prefix) && l.Contains("/Name \""))
                .Select(l => l.Substring(l.IndexOf('"') + 1).TrimEnd('"').Split(' ')[0]).ToArray();
        }

        /// <summary>The card of a list that shows the name (cards move to the end of the grid when removed).</summary>
        static string CardOf(string screen, string list, string name)
        {
            // First throws when no card of the list shows the name, which fails the test at that
            // point.
            var line = screen.Split('\n').First(l => l.StartsWith(F + list + "/Grid/Card") && l.Contains("/Name \"" + name));
            // The card path is everything before /Name, so callers append Select, Unfavor or Open
            // to click inside that card.
            return line.Substring(0, line.IndexOf("/Name"));
        }

        static string[] FavorIds(string type, string user = "1")
        {
            // This reads the fake server's favourites table directly, filtered by user and type,
            // in the table's own order. The tests compare that order with the arrays' newest-first
            // order.
            return App.Server.State.List("favorites").OfType<JsonObject>().Where(f => (string)f["user_id"] == user && (string)f["type"] == type)
                .Select(f => (string)f["id"]).ToArray();
        }

        /// <summary>The favourites lists show two cards a page.</summary>
        static string[] Page(string[] names, int page) { return names.Skip(page * 2).Take(2).ToArray(); }

        static string Open(params string[] clicks)
        {
            App.Start();
            App.Login();
            App.Do("click MyFavor");
            // Every click is prefixed with the FavorPage path, and a final screen command returns
            // the dump as it stands after the clicks.
            return App.Do(clicks.Select(c => "click " + F + c).Concat(new[] { "screen" }).ToArray());
        }

        [Fact]
        public void FavorPanelSwitchesDesignsHousesAndProductsFromTheirFirstPagesAndItsReturnClosesIt()
        {
            var screen = Open();
            Assert.Equal(Page(Designs[1], 0), Names(screen, "HouseDesignGrid/Designs"));
            // Designs are paged forward before the switch. The houses must still open on their
            // first page, and the designs, shown again later, must be back on theirs.
            screen = App.Do("click " + F + "HouseDesignGrid/Designs/PageBar/Next", "click " + F + "HouseButton", "screen");
            Assert.Equal(Page(Houses[1], 0), Names(screen, "HouseDesignGrid/Houses"));
            Assert.Empty(Names(screen, "HouseDesignGrid/Designs"));
            screen = App.Do("click " + F + "ProductButton", "screen");
            Assert.Equal(Page(Products[1], 0), Names(screen, "ProductGrid/Products"));
            // The product grid replaces the whole house-and-design grid rather than hiding one
            // list inside it.
            Assert.DoesNotContain("HouseDesignGrid", screen);
            screen = App.Do("click " + F + "DesignButton", "screen");
            Assert.Equal(Page(Designs[1], 0), Names(screen, "HouseDesignGrid/Designs"));
            Assert.DoesNotContain("ProductGrid", screen);

            // Close removes the page from the screen and leaves the MyFavor button shown.
            screen = App.Do("click " + F + "Close", "screen");
            Assert.DoesNotContain("FavorPage", screen);
            Assert.Contains("Canvas/MainPage/FirstSearch/MyFavor <Button>", screen);
        }

        [Fact]
        public void AlternateFavorListsSwitchHousesProductsAndDesignsFromTheirFirstPages()
        {
            var screen = Open();
            Assert.Equal(Page(Houses[1], 0), Names(screen, "Lists2/Houses"));
            screen = App.Do("click " + F + "Lists2/Houses/PageBar/Next", "click " + F + "Lists2/FavorProductButton", "screen");
            Assert.Equal(Page(Products[1], 0), Names(screen, "Lists2/Products"));
            Assert.DoesNotContain("Lists2/Houses", screen);
            screen = App.Do("click " + F + "Lists2/FavorDesignButton", "screen");
            Assert.Equal(Page(Designs[1], 0), Names(screen, "Lists2/Designs"));
            Assert.DoesNotContain("Lists2/Products", screen);
            // Clicking the design tab while designs are already shown still returns them to page
            // 1.
            screen = App.Do("click " + F + "Lists2/Designs/PageBar/Next", "click " + F + "Lists2/FavorDesignButton", "screen");
            Assert.Equal(Page(Designs[1], 0), Names(screen, "Lists2/Designs"));
        }

        [Fact]
        public void OlderFavouriteListsWhoseRequestIsDroppedShowNoCards()
        {
            Open();
            // Nothing was loaded for these older lists before the drop, so with the list request
            // dropped they show no cards at all, and no exception is logged.
            App.Server.Dropped.Add("api.example/app1/collection/collect_list");
            Assert.Empty(Names(App.Do("click " + F + "Lists1/FavorProductButton", "screen"), "Lists1/Products"));
            Assert.Empty(Names(App.Do("click " + F + "Lists1/FavorDesignButton", "screen"), "Lists1/Designs"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void FavouriteListsAndProductDetailsWhoseRequestsAreDroppedKeepWhatTheyShowed()
        {
            Open("ProductButton");
            App.Server.Dropped.Add("api.example/app1/collection/collect_list");
            App.Server.Dropped.Add("api.example/app1/furniture/furniture_detail");
            // The product card opens ProductDetails even though its detail request is dropped. The
            // product grid and the Lists2 houses, loaded before the drop, keep their names when
            // shown again.
            var screen = App.Do("click " + F + "ProductGrid/Products/Grid/Card0/Image", "click " + F + "ProductButton", "click " + F + "Lists2/FavorHouseButton", "screen");
            Assert.Contains("Canvas/MainPage/Lists/ProductDetails/Back <Button>", screen);
            Assert.Equal(Page(Products[1], 0), Names(screen, "ProductGrid/Products"));
            Assert.Equal(Page(Houses[1], 0), Names(screen, "Lists2/Houses"));
            screen = App.Do("click " + F + "HouseButton", "click " + F + "Lists2/FavorDesignButton", "screen");
            // The houses of the main grid and the designs of Lists2 were never loaded, so they
            // stay empty. The main grid's designs, loaded when the page opened, still show.
            Assert.Empty(Names(screen, "HouseDesignGrid/Houses"));
            Assert.Empty(Names(screen, "Lists2/Designs"));
            Assert.Equal(Page(Designs[1], 0), Names(App.Do("click " + F + "DesignButton", "screen"), "HouseDesignGrid/Designs"));
            Assert.False(World.Logged("Exception"));
        }

        [Theory]
        [InlineData("HouseDesignGrid/Designs", "", "3")]
        [InlineData("HouseDesignGrid/Houses", "HouseButton", "1")]
        [InlineData("ProductGrid/Products", "ProductButton", "2")]
        [InlineData("Lists2/Houses", "", "1")]
        [InlineData("Lists2/Products", "Lists2/FavorProductButton", "2")]
        [InlineData("Lists2/Designs", "Lists2/FavorDesignButton", "3")]
        [InlineData("Lists1/Houses", "", "1")]
        [InlineData("Lists1/Products", "Lists1/FavorProductButton", "2")]
        [InlineData("Lists1/Designs", "Lists1/FavorDesignButton", "3")]
        public void FavorListPagesAndRemovesTheSelectedFavourites(string list, string tab, string type)
        {
            // type picks the seeded arrays: "1" for houses, "2" for products, and anything else
            // for designs. A non-empty tab is clicked first to show the list.
            var data = type == "1" ? Houses : type == "2" ? Products : Designs;
            var ids = data[0].ToList();
            var names = data[1].ToList();
            var l = "click " + F + list + "/";
            var screen = tab == "" ? Open() : Open(tab);
            Assert.Equal(Page(names.ToArray(), 0), Names(screen, list));
            // Next twice shows the names at index 4 and 5. Previous then shows index 2 and 3, the
            // page the deletion below works on.
            Assert.Equal(Page(names.ToArray(), 2), Names(App.Do(l + "PageBar/Next", l + "PageBar/Next", "screen"), list));
            screen = App.Do(l + "PageBar/Previous", "screen");
            Assert.Equal(Page(names.ToArray(), 1), Names(screen, list));

            // Deleting the selected card with names[3] removes that favourite on the server. The
            // page then refills, so index 2 and the old index 4 show, and the remaining ids keep
            // their order.
            screen = App.Do(l + "SelectMode", "click " + CardOf(screen, list, names[3]) + "/Select", l + "Delete", "screen");
            ids.RemoveAt(3);
            names.RemoveAt(3);
            Assert.Equal(Page(names.ToArray(), 1), Names(screen, list));
            Assert.Equal(ids, FavorIds(type));

            // SelectAll on page 0 removes only that page's two favourites, not the whole list, and
            // user 2's favourite 102 is untouched.
            screen = App.Do(l + "PageBar/Previous", l + "SelectMode", l + "SelectAll", l + "Delete", "screen");
            ids.RemoveRange(0, 2);
            names.RemoveRange(0, 2);
            Assert.Equal(Page(names.ToArray(), 0), Names(screen, list));
            Assert.Equal(ids, FavorIds(type));
            Assert.Equal(new[] { "102" }, FavorIds("1", "2"));

            if (type != "2") return;
            // For products only, Unfavor on the first card drops that favourite from the list and
            // the server without select mode.
            screen = App.Do("click " + CardOf(screen, list, names[0]) + "/Unfavor", "screen");
            Assert.Equal(Page(names.Skip(1).ToArray(), 0), Names(screen, list));
            Assert.Equal(ids.Skip(1), FavorIds(type));
        }

        [Theory]
        [InlineData("Houses", "FavorHouseButton", "1")]
        [InlineData("Products", "FavorProductButton", "2")]
        [InlineData("Designs", "FavorDesignButton", "3")]
        public void OlderFavorListsSelectAllOfAShortLastPageOnlyAndShowTheirPagerAgainAfterItEmptied(string list, string tab, string type)
        {
            var data = type == "1" ? Houses : type == "2" ? Products : Designs;
            App.Start();
            // five favourite houses, so that the houses too end on a page of one
            App.Server.State.List("favorites").Remove(App.Server.State.List("favorites").OfType<JsonObject>().First(f => (string)f["id"] == "108"));
            // Houses lose 108 here and keep five, while products and designs keep seven because
            // none of their ids is 108. ids.Count / 2 Next clicks (2 or 3) land on the last page,
            // which holds a single card.
            var ids = data[0].Where(id => id != "108").ToList();
            App.Login();
            App.Do("click MyFavor");
            var l = "click " + F + "Lists1/" + list + "/";
            var lines = new[] { "click " + F + "Lists1/" + tab }.Concat(Enumerable.Repeat(l + "PageBar/Next", ids.Count / 2))
                .Concat(new[] { l + "SelectMode", l + "SelectAll", l + "Delete" });
            App.Do(lines.ToArray());
            // Only the last id is gone, so SelectAll took just the one card shown, not the whole
            // list.
            Assert.Equal(ids.Take(ids.Count - 1), FavorIds(type));

            // the emptied last page hid the pager; the list's first page brings it back
            var screen = App.Do("click " + F + "Lists1/" + tab, "screen");
            Assert.Equal(Page(data[1], 0), Names(screen, "Lists1/" + list));
            // The pager reads page/pages. Four houses left give 1/2 and six products or designs
            // give 1/3, both equal to (ids.Count - 1) / 2.
            Assert.Contains(F + "Lists1/" + list + "/PageBar/Page \"1/" + (ids.Count - 1) / 2 + "\"", screen);
            Assert.False(World.Logged("Exception"));

            if (type != "1") return;
            // a list request with no response keeps the page shown
            App.Server.Dropped.Add("api.example/app1/collection/collect_list");
            Assert.Equal(Page(data[1], 0), Names(App.Do("click " + F + "Lists1/" + tab, "screen"), "Lists1/" + list));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void FavouriteProductsWithNoAnswerKeepTheirListAndLoadWhenShownAgain()
        {
            const string C = "api.example/app1/collection/";
            Open();
            App.Server.Dropped.Add(C + "collect_list");
            // The dropped request leaves the product list empty. Once requests pass again, leaving
            // the tab and reopening it loads the list.
            Assert.Empty(Names(App.Do("click " + F + "Lists2/FavorProductButton", "screen"), "Lists2/Products"));
            App.Server.Dropped.Clear();
            var screen = App.Do("click " + F + "Lists2/FavorHouseButton", "click " + F + "Lists2/FavorProductButton", "screen");
            Assert.Equal(Page(Products[1], 0), Names(screen, "Lists2/Products"));

            // With the delete request dropped, the card stays and the server still holds every
            // product id, so Unfavor has no effect without an answer.
            App.Server.Dropped.Add(C + "collect_delete");
            screen = App.Do("click " + CardOf(screen, "Lists2/Products", Products[1][0]) + "/Unfavor", "screen");
            Assert.Equal(Page(Products[1], 0), Names(screen, "Lists2/Products"));
            Assert.Equal(Products[0], FavorIds("2"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void FavouriteCardsOpenTheirDetailsAndAProductsHoverPanelShowsIt()
        {
            // Card1 is the second card of a page: design 205 here and house 104 below. Each opens
            // the detail view with its own id and info type.
            Open("HouseDesignGrid/Designs/Grid/Card1/Open");
            var details = VRRoomMainUI.instance.m_HomeDetailsUI;
            Assert.Equal("205", details.m_HouseID);
            Assert.Equal(HouseInfoType.Design, details.m_HouseInfoType);
            App.Do("click " + F + "Lists2/Houses/Grid/Card1/Open");
            Assert.Equal("104", details.m_HouseID);
            Assert.Equal(HouseInfoType.House, details.m_HouseInfoType);

            App.Do("click " + F + "ProductButton", "click " + F + "ProductGrid/Products/Grid/Card0/Image");
            Assert.True(VRRoomMainUI.instance.m_ProductDetailsUI.gameObject.activeSelf);
            // Opening a product card shows the details panel and sends a furniture detail request.
            Assert.Contains("api.example/app1/furniture/furniture_detail", App.Server.Requests);

            // the mouse onto the second card, then off it
            var screen = App.Do("mouse 1090 360", "screen");
            // Hovering the second card fills the info panel with the second seeded product's name,
            // size and price.
            Assert.Contains(F + "ProductGrid/Products/ProductInfo/Name \"曲美家居皮沙发5号\"", screen);
            Assert.Contains(F + "ProductGrid/Products/ProductInfo/Size \"尺寸：260cm*95cm*80cm\"", screen);
            Assert.Contains(F + "ProductGrid/Products/ProductInfo/Price \"￥3400\"", screen);
            // After the mouse leaves and 0.6 seconds pass, the hover panel is gone from the
            // screen.
            Assert.DoesNotContain("ProductInfo", App.Do("mouse 1090 60", "wait 0.6", "screen"));
        }
    }
}
