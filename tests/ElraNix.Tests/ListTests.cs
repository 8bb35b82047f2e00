/*
 * Drives the app's list screens through App.Do text commands against the in-process server, whose
 * State holds the data lists. Each "screen" command returns a dump of the UI, one line per object
 * path with its text or widget state. From that dump the tests read card names, pager text and
 * search panels, and after deletions they read the server lists directly. Paths added to
 * App.Server.Dropped get no answer, which is used to check that a screen keeps working and logs no
 * exception.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace ElraNix.Tests
{
    public class ListTests
    {
        /// <summary>
        /// Path prefixes for the lists area, the second search panel and the search results panel,
        /// used to build click, type and select commands.
        /// </summary>
        const string L = "Canvas/MainPage/Lists/", S = "Canvas/MainPage/SecondSearch/", R = "Canvas/MainPage/SearchResult/";

        /// <summary>The names on the shown cards of a list (a path under Canvas/MainPage), in the order they show.</summary>
        static string[] Names(string screen, string list)
        {
            // Keeps dump lines under the list's Grid/Card objects that hold a Name text, and takes
            // the text after the line's first quote up to the first space. The paths themselves
            // carry no quotes, so that quote is the one opening the name.
            var prefix = "Canvas/MainPage/" + list + "/Grid/Card";
            return screen.Split('\n').Where(l => l.StartsWith(prefix) && l.Contains("/Name \""))
                .Select(l => l.Substring(l.IndexOf('"') + 1).Split(' ')[0]).ToArray();
        }

        static string[] Ids(string list, string user)
        {
            // Filters a server list by user_id and returns each item's "house_id". The design and
            // work lists are read through the same field.
            return App.Server.State.List(list).OfType<JsonObject>().Where(i => (string)i["user_id"] == user).Select(i => (string)i["house_id"]).ToArray();
        }

        [Fact]
        public void HouseSearchFindsTheKeywordsHousesFiltersThemRunsHotAndRecentKeywordsAndStepsBack()
        {
            App.Start();
            App.Login();
            // Opening the house search shows the second search panel with its hot keywords and
            // removes the first search panel.
            var screen = App.Do("click SearchHouse", "screen");
            Assert.Contains(S + "Hot/Hot1 \"阳光\"", screen);
            Assert.DoesNotContain("FirstSearch", screen);

            screen = App.Do("type " + S + "Keyword 江景", "click " + S + "Search", "screen");
            // The notice reports 4 matches, but only three names show, so results come three to a
            // page and F1 is on the next page.
            Assert.Contains(R + "Notice \"为您找到<color=#f10d0d>4</color>张符合要求的户型图\"", screen);
            Assert.Equal(new[] { "江景花园A1", "江景花园B2", "江景花园D3" }, Names(screen, "SearchResult"));
            Assert.Equal(new[] { "江景花园F1" }, Names(App.Do("click " + R + "PageBar/Next", "screen"), "SearchResult"));
            Assert.Equal(new[] { "江景花园A1" }, Names(App.Do("click " + R + "Filter/Shi2", "screen"), "SearchResult"));
            // Clicking Shi0 and then Area3 after Shi2 leaves B2 and D3, a different result from
            // the Shi2 filter.
            Assert.Equal(new[] { "江景花园B2", "江景花园D3" }, Names(App.Do("click " + R + "Filter/Shi0", "click " + R + "Filter/Area3", "screen"), "SearchResult"));

            screen = App.Do("click Return", "screen");
            Assert.DoesNotContain("SearchResult", screen);
            // Returning from results lists the keyword search as a recent entry.
            Assert.Contains(S + "Recent/Recent0 \"上海/江景\"", screen);
            screen = App.Do("click Hot1", "screen");
            Assert.Equal(new[] { "阳光小区C1", "阳光小区C2" }, Names(screen, "SearchResult"));
            // After the hot-keyword search, the earlier entry has moved from Recent0 to Recent1,
            // so the newest search takes the first slot.
            Assert.Contains(S + "Recent/Recent1 \"上海/江景\"", screen);
            // Clicking a recent entry runs that search again and shows the same first page as
            // before.
            screen = App.Do("click Return", "click Recent1", "screen");
            Assert.Equal(new[] { "江景花园A1", "江景花园B2", "江景花园D3" }, Names(screen, "SearchResult"));

            // A second Return leaves the second search and brings back the first search panel with
            // its button.
            screen = App.Do("click Return", "click Return", "screen");
            Assert.Contains("Canvas/MainPage/FirstSearch/SearchHouse <Button>", screen);
            Assert.DoesNotContain("SecondSearch", screen);
        }

        [Fact]
        public void HotKeywordsWithNoAnswerLeaveTheSearchWorking()
        {
            App.Start();
            App.Login();
            // The hot keywords request goes unanswered, so no hot entries show, yet a typed search
            // still returns results and nothing throws.
            App.Server.Dropped.Add("api.example/app1/house/hot_keywords");
            var screen = App.Do("click SearchHouse", "screen");
            Assert.DoesNotContain(S + "Hot/Hot1 \"阳光\"", screen);
            screen = App.Do("type " + S + "Keyword 阳光", "click " + S + "Search", "screen");
            Assert.Equal(new[] { "阳光小区C1", "阳光小区C2" }, Names(screen, "SearchResult"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void PickingAStyleTagOrAStyleInTheDropdownListsOnlyThatStylesItems()
        {
            App.Start();
            App.Login();
            // The Houses filter opens the style tags, and Tag[1] narrows the list to three houses,
            // which fit on one page.
            var screen = App.Do("click HouseTab", "click " + L + "Houses/Filter", "click Tag[1]", "screen");
            Assert.Contains("Tag[1]/Text \"北欧\"", screen);
            Assert.Equal(new[] { "江景花园B2", "江景花园D3", "世纪苑E2" }, Names(screen, "Lists/Houses"));
            Assert.Contains(L + "Houses/PageBar/Page \"1/1\"", screen);
            // Clicking Filter again hides the style panel.
            Assert.DoesNotContain("Styles", App.Do("click " + L + "Houses/Filter", "screen"));

            // Picking option 3 in the style dropdown shows its name in the dropdown and filters
            // the hot designs.
            screen = App.Do("click DesignTab", "select " + L + "Designs/StyleDropdown 3", "screen");
            Assert.Contains("StyleDropdown <Dropdown 新中式>", screen);
            Assert.Equal(new[] { "新中式雅居", "新中式茶室", "新中式四居" }, Names(screen, "Lists/Designs/Hot"));
        }

        [Fact]
        public void ListsAndStylesWhoseRequestsAreDroppedShowNothingAndLoadWhenShownAgain()
        {
            App.Start();
            App.Login();
            // The house list, house style and design list requests all go unanswered.
            foreach (var path in new[] { "house/house_list", "house/house_style", "virtual/virtual_list" })
                App.Server.Dropped.Add("api.example/app1/" + path);
            var screen = App.Do("click DesignTab", "screen");
            Assert.Empty(Names(screen, "Lists/Designs/Hot"));
            screen = App.Do("click HouseTab", "click " + L + "Houses/Filter", "screen");
            Assert.Empty(Names(screen, "Lists/Houses"));
            Assert.DoesNotContain("Tag", screen);
            Assert.False(World.Logged("Exception"));

            App.Server.Dropped.Clear();
            // Clicking Filter twice closes and reopens the style panel. Once requests are answered
            // again, that reopening loads the tags, so a failed load is not kept.
            screen = App.Do("click " + L + "Houses/Filter", "click " + L + "Houses/Filter", "screen");
            Assert.Contains("Tag[1]/Text \"北欧\"", screen);
            screen = App.Do("click DesignTab", "select " + L + "Designs/StyleDropdown 3", "screen");
            Assert.Equal(new[] { "新中式雅居", "新中式茶室", "新中式四居" }, Names(screen, "Lists/Designs/Hot"));
        }

        [Fact]
        public void HouseDetailsAndWorksWhoseRequestsAreDroppedShowNoData()
        {
            App.Start();
            App.Login();
            App.Do("click HouseTab");
            // With the detail request dropped, clicking a card still opens the details panel with
            // its Back button. With the design list dropped, the Works list stays empty.
            App.Server.Dropped.Add("api.example/app1/house/house_detail");
            App.Server.Dropped.Add("api.example/app1/design/design_list");
            var screen = App.Do("click " + L + "Houses/Grid/Card0/Image", "screen");
            Assert.Contains(L + "HouseDetails/Back <Button>", screen);
            screen = App.Do("click " + L + "HouseDetails/Back", "click WorkTab", "screen");
            Assert.Empty(Names(screen, "Lists/Works"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void MainTabsShowTheChosenListFromItsFirstPageAndRefreshReloadsIt()
        {
            App.Start();
            App.Login();
            // No list is shown before a tab is chosen.
            Assert.DoesNotContain("Lists/Houses", App.Screen());
            // Paging the houses forward and then switching tab must not carry the page over.
            // Coming back shows page 1 of 3.
            var screen = App.Do("click HouseTab", "click " + L + "Houses/PageBar/Next", "click WorkTab", "screen");
            Assert.DoesNotContain("Lists/Houses", screen);
            Assert.Equal(new[] { "客厅改造", "主卧软装", "厨房翻新" }, Names(screen, "Lists/Works"));

            screen = App.Do("click HouseTab", "screen");
            Assert.DoesNotContain("Lists/Works", screen);
            Assert.Equal(new[] { "江景花园A1", "江景花园B2", "阳光小区C1" }, Names(screen, "Lists/Houses"));
            Assert.Contains(L + "Houses/PageBar/Page \"1/3\"", screen);

            // Removing the second house on the server and refreshing reloads from the server. B2
            // is gone and C2 moves up into the first page.
            App.Server.State.List("houses").RemoveAt(1);
            screen = App.Do("click " + L + "Refresh", "screen");
            Assert.Equal(new[] { "江景花园A1", "阳光小区C1", "阳光小区C2" }, Names(screen, "Lists/Houses"));
        }

        [Fact]
        public void HouseListPagesForwardAndBackAndSearchesByText()
        {
            App.Start();
            App.Login();
            var screen = App.Do("click HouseTab", "screen");
            // Previous is disabled on the first page and Next on the last.
            Assert.Contains(L + "Houses/PageBar/Previous <Button disabled>", screen);
            screen = App.Do("click " + L + "Houses/PageBar/Next", "click " + L + "Houses/PageBar/Next", "screen");
            // Page 3 holds two houses, so the list has eight: 3 + 3 + 2.
            Assert.Equal(new[] { "世纪苑E2", "江景花园F1" }, Names(screen, "Lists/Houses"));
            Assert.Contains(L + "Houses/PageBar/Next <Button disabled>", screen);
            screen = App.Do("click " + L + "Houses/PageBar/Previous", "screen");
            Assert.Equal(new[] { "阳光小区C2", "江景花园D3", "世纪苑E1" }, Names(screen, "Lists/Houses"));
            Assert.Contains(L + "Houses/PageBar/Page \"2/3\"", screen);
            // The third card on page 2 shows its image file name in parentheses after the button
            // state.
            Assert.Contains(L + "Houses/Grid/Card2/Image <Button> (106.png)", screen);

            // Typing in the search box filters the list without a click. A search with no matches
            // also removes the pager.
            screen = App.Do("type " + L + "Houses/Search 阳光", "screen");
            Assert.Equal(new[] { "阳光小区C1", "阳光小区C2" }, Names(screen, "Lists/Houses"));
            screen = App.Do("type " + L + "Houses/Search 无此户型", "screen");
            Assert.Empty(Names(screen, "Lists/Houses"));
            Assert.DoesNotContain("Houses/PageBar", screen);
        }

        [Fact]
        public void DesignTabPagesTheHotDesignsAndDeletesSearchedOwnDesigns()
        {
            App.Start();
            App.Login();
            var next = "click " + L + "Designs/Hot/PageBar/Next";
            // Three Nexts from page 1 reach page 4, which holds a single hot design.
            var screen = App.Do("click DesignTab", next, next, next, "screen");
            Assert.Equal(new[] { "新中式四居" }, Names(screen, "Lists/Designs/Hot"));
            screen = App.Do("click " + L + "Designs/Hot/PageBar/Previous", "screen");
            Assert.Equal(new[] { "新中式茶室", "北欧白色一居", "现代灰调两居" }, Names(screen, "Lists/Designs/Hot"));

            // The Mine tab replaces the hot designs with the user's own designs.
            screen = App.Do("click MineTab", "screen");
            Assert.DoesNotContain("Designs/Hot/", screen);
            Assert.Equal(new[] { "现代简约三居", "北欧原木两居", "新中式雅居" }, Names(screen, "Lists/Designs/Mine"));
            screen = App.Do("type " + L + "Designs/Search 北欧", "screen");
            Assert.Equal(new[] { "北欧原木两居", "北欧清新三居" }, Names(screen, "Lists/Designs/Mine"));
            // Deleting the selected card removes it from the filtered list, and its id is gone
            // from user 1's designs on the server.
            screen = App.Do("click " + L + "Designs/Mine/SelectMode", "click " + L + "Designs/Mine/Grid/Card0/Select", "click " + L + "Designs/Mine/Delete", "screen");
            Assert.Equal(new[] { "北欧清新三居" }, Names(screen, "Lists/Designs/Mine"));
            Assert.DoesNotContain("202", Ids("designs", "1"));
        }

        [Fact]
        public void DesignLibraryPagesToItsLastPageAndSearchesByText()
        {
            App.Start();
            App.Login();
            var next = "click " + L + "Library/PageBar/Next";
            var screen = App.Do("click LibraryTab", next, next, next, "screen");
            Assert.Equal(new[] { "新中式四居" }, Names(screen, "Lists/Library"));
            Assert.Contains(L + "Library/PageBar/Page \"4/4\"", screen);
            // A search resets the pager to the filtered results, here two pages, and Next then
            // shows the second of them.
            screen = App.Do("type " + L + "Library/Search 现代", next, "screen");
            Assert.Equal(new[] { "现代灰调两居" }, Names(screen, "Lists/Library"));
            Assert.Contains(L + "Library/PageBar/Page \"2/2\"", screen);
        }

        [Fact]
        public void MyDesignsPagesDeletesTheSelectedOneAndSearchesByText()
        {
            App.Start();
            App.Login();
            var screen = App.Do("click MyDesignTab", "click " + L + "MyDesigns/PageBar/Next", "screen");
            Assert.Equal(new[] { "现代轻奢一居", "北欧清新三居", "现代极简两居" }, Names(screen, "Lists/MyDesigns"));
            // Deleting the first card on page 2 pulls the next design forward into the page, and
            // the pager stays on 2 of 2.
            screen = App.Do("click " + L + "MyDesigns/SelectMode", "click " + L + "MyDesigns/Grid/Card0/Select", "click " + L + "MyDesigns/Delete", "screen");
            Assert.Equal(new[] { "北欧清新三居", "现代极简两居", "新中式茶室" }, Names(screen, "Lists/MyDesigns"));
            Assert.Contains(L + "MyDesigns/PageBar/Page \"2/2\"", screen);
            Assert.DoesNotContain("204", Ids("designs", "1"));

            screen = App.Do("type " + L + "MyDesigns/Search 新中式", "screen");
            Assert.Equal(new[] { "新中式雅居", "新中式茶室" }, Names(screen, "Lists/MyDesigns"));
        }

        [Fact]
        public void DesignManagerPagesAndDeletesTheSelectedDesigns()
        {
            App.Start();
            App.Login();
            var next = "click " + L + "Manager/PageBar/Next";
            var screen = App.Do("click ManagerTab", next, next, "screen");
            Assert.Equal(new[] { "新中式茶室" }, Names(screen, "Lists/Manager"));
            screen = App.Do("click " + L + "Manager/PageBar/Previous", "click " + L + "Manager/SelectMode",
                "click " + L + "Manager/Grid/Card1/Select", "click " + L + "Manager/Grid/Card2/Select", "click " + L + "Manager/Delete", "screen");
            Assert.Equal(new[] { "现代轻奢一居", "新中式茶室" }, Names(screen, "Lists/Manager"));
            Assert.Contains(L + "Manager/PageBar/Page \"2/2\"", screen);
            // The ids left for user 1 show that 205 and 206 were the two deleted.
            Assert.Equal(new[] { "201", "202", "203", "204", "207" }, Ids("designs", "1"));

            // select all on the short page takes its shown designs only; the emptied list shows its pager again
            screen = App.Do("click " + L + "Manager/PageBar/Previous", next, "click " + L + "Manager/SelectAll", "click " + L + "Manager/Delete", "click ManagerTab", "screen");
            // The two designs shown on page 2 were deleted, leaving three, which the reopened tab
            // lists on a single page.
            Assert.Equal(new[] { "201", "202", "203" }, Ids("designs", "1"));
            Assert.Contains(L + "Manager/PageBar/Page \"1/1\"", screen);

            // a list request with no response keeps the page shown
            App.Server.Dropped.Add("api.example/app1/virtual/person_virtual");
            // Reopening the tab leaves the three designs from before on screen.
            Assert.Equal(new[] { "现代简约三居", "北欧原木两居", "新中式雅居" }, Names(App.Do("click ManagerTab", "screen"), "Lists/Manager"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void WorksPageDeleteTheSelectedOneAndSearchByText()
        {
            App.Start();
            App.Login();
            var next = "click " + L + "Works/PageBar/Next";
            // Two Nexts reach page 3, which holds one work.
            var screen = App.Do("click WorkTab", next, next, "screen");
            Assert.Equal(new[] { "卫生间改造" }, Names(screen, "Lists/Works"));
            // Back on page 2, deleting the third card removes work 306, and the single work from
            // page 3 moves up to fill the page.
            screen = App.Do("click " + L + "Works/PageBar/Previous", "click " + L + "Works/SelectMode", "click " + L + "Works/Grid/Card2/Select", "click " + L + "Works/Delete", "screen");
            Assert.Equal(new[] { "儿童房设计", "书房布置", "卫生间改造" }, Names(screen, "Lists/Works"));
            Assert.DoesNotContain("306", Ids("works", "1"));

            screen = App.Do("type " + L + "Works/Search 改造", "screen");
            Assert.Equal(new[] { "客厅改造", "卫生间改造" }, Names(screen, "Lists/Works"));
            screen = App.Do("type " + L + "Works/Search 无此作品", "screen");
            Assert.Empty(Names(screen, "Lists/Works"));
            Assert.DoesNotContain("Works/PageBar", screen);
            // the reopened tab lists the first page unfiltered
            Assert.Equal(new[] { "客厅改造", "主卧软装", "厨房翻新" }, Names(App.Do("click HouseTab", "click WorkTab", "screen"), "Lists/Works"));
        }

        [Fact]
        public void MyWorksPageDeleteTheSelectedOneAndSearchByText()
        {
            App.Start();
            App.Login();
            var next = "click " + L + "MyWorks/PageBar/Next";
            // Going forward twice and back once leaves the list on page 2.
            var screen = App.Do("click MyWorkTab", next, next, "click " + L + "MyWorks/PageBar/Previous", "screen");
            Assert.Equal(new[] { "儿童房设计", "书房布置", "阳台花园" }, Names(screen, "Lists/MyWorks"));
            // Deleting the first card removes work 304, and the rest of the page shifts up with
            // the next work filling the last slot.
            screen = App.Do("click " + L + "MyWorks/SelectMode", "click " + L + "MyWorks/Grid/Card0/Select", "click " + L + "MyWorks/Delete", "screen");
            Assert.Equal(new[] { "书房布置", "阳台花园", "卫生间改造" }, Names(screen, "Lists/MyWorks"));
            Assert.DoesNotContain("304", Ids("works", "1"));

            Assert.Equal(new[] { "客厅改造" }, Names(App.Do("type " + L + "MyWorks/Search 客厅", "screen"), "Lists/MyWorks"));
        }

        [Fact]
        public void BoughtDesignsPageThroughTheUsersPurchasesAndSearchByText()
        {
            App.Start();
            App.Login();
            var next = "click " + L + "Bought/PageBar/Next";
            // Two Nexts reach page 3, which holds one purchase.
            var screen = App.Do("click BoughtTab", next, next, "screen");
            Assert.Equal(new[] { "中式两居" }, Names(screen, "Lists/Bought"));
            screen = App.Do("click " + L + "Bought/PageBar/Previous", "screen");
            Assert.Equal(new[] { "现代小居", "北欧三居", "现代两居" }, Names(screen, "Lists/Bought"));
            screen = App.Do("type " + L + "Bought/Search 北欧", "screen");
            // The search spans all of the user's purchases, not only the page that was shown.
            Assert.Equal(new[] { "北欧温馨两居", "北欧三居" }, Names(screen, "Lists/Bought"));
        }
    }
}
