/*
 * Drives the whole app through App.Do command lines (click, mouse, wait, screen) and checks three
 * things: the screen dump, the addresses the app opens, and the fake server's stored lists and
 * received requests. The screen dump has one line per element, giving its path and then its text
 * in quotes. Text, CartRows and Column parse those lines. Adding a path to App.Server.Dropped
 * makes the server leave requests to it unanswered, and SetOrderStatus changes a stored pay order,
 * which is what the polling pages react to. Opened records opened addresses only while its lines
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    /// <summary>The design's cart and one-key order, buying a favourite product, the membership top-up (the billing
    /// service keeps every order unpaid until the test marks it) and the balance and payment history.</summary>
    public class OrderTests
    {
        /// <summary>
        /// These are path prefixes that screen lines are matched against; cart rows are indexed as
        /// CartRow[i], and List is the history area of the pay page.
        /// </summary>
        const string Shop = "Canvas/MainPage/DesignPage/ShopPanel/", Rows = Shop + "Scroller/Container/CartRow",
            Pay = "Canvas/MainPage/PayPage/", List = Pay + "PayList/", WX = "Canvas/MainPage/WXPayPage/", Ali = "Canvas/MainPage/AlipayPage/";

        /// <summary>Opens the first hot design (201: a leather sofa, a round table, two chairs, the preset sofa and bed).</summary>
        static void OpenTheFirstHotDesign()
        {
            const string P = "Canvas/MainPage/DetailPanel/Panel/Scene/";
            App.Start();
            App.Login();
            // The one-second wait after Download gives the design time to load before Design opens
            // it.
            App.Do("click DesignTab", "click Canvas/MainPage/Lists/Designs/Hot/Grid/Card0/Image", "click " + P + "Download", "wait 1", "click " + P + "Container/Design");
        }

        /// <summary>The addresses the app opens while running the lines.</summary>
        static List<string> Opened(params string[] lines)
        {
            var opened = new List<string>();
            // The handler is removed in finally so that a failing command cannot leave it
            // recording addresses for later tests.
            Application.urlOpened += opened.Add;
            try { App.Do(lines); }
            finally { Application.urlOpened -= opened.Add; }
            return opened;
        }

        /// <summary>
        /// Returns the newest JSON object in the named server list; Enumerable.Last throws if there
        /// is none.
        /// </summary>
        static JsonObject Last(string list) { return App.Server.State.List(list).OfType<JsonObject>().Last(); }

        /// <summary>Runs half seconds of game time until the screen shows the text (at most ten seconds); the screen then.</summary>
        static string WaitFor(string text)
        {
            var screen = App.Screen();
            // Runs at most 20 rounds of half a second each and returns the last screen even when
            // the text never appeared, so the caller's assert reports what was shown.
            for (int i = 0; i < 20 && !screen.Contains(text); i++) screen = App.Do("wait 0.5", "screen");
            return screen;
        }

        [Fact]
        public void TheCartListsThePlacedAndPresetProductsWithTheirTotalsAndDeletesARow()
        {
            OpenTheFirstHotDesign();
            var screen = App.Do("click Shop", "screen");
            var rows = new[] { "北欧之家皮沙发1号 1500 1 1500", "北欧之家圆餐桌1号 1200 1 1200", "北欧之家实木餐椅1号 2700 2 5400", "北欧之家布艺沙发1号 2100 1 2100", "北欧之家双人床1号 2400 1 2400" };
            // Each row reads name, price, number and total; for example the chairs are 2700 × 2 =
            // 5400, and the five totals add up to 12600.
            Assert.Equal(rows, CartRows(screen));
            Assert.Contains(Rows + "[2]/Size \"尺寸：45cm*50cm*90cm\"", screen);
            Assert.Contains(Shop + "Total \"总价 ：￥12600\"", screen);

            // Deleting row 1, the 1200 table, leaves 12600 − 1200 = 11400.
            screen = App.Do("click " + Rows + "[1]/Delete", "screen");
            Assert.Equal(rows.Where((r, i) => i != 1), CartRows(screen));
            Assert.Contains(Shop + "Total \"总价 ：￥11400\"", screen);
        }

        static string[] CartRows(string screen)
        {
            // Probes rows 0 to 5, keeps those that have a Name line, and joins the four field
            // texts with spaces.
            return Enumerable.Range(0, 6).Select(i => Rows + "[" + i + "]/").Where(r => screen.Contains(r + "Name"))
                .Select(r => string.Join(" ", new[] { "Name", "Price", "Number", "Total" }.Select(f => Text(screen, r + f)))).ToArray();
        }

        static string Text(string screen, string path)
        {
            // Takes the first line that begins with the path, a space and a quote, drops those
            // path.Length + 2 characters and the closing quote; for a path X and the line X "abc",
            // it returns abc. First throws if no such line exists.
            var line = screen.Split('\n').First(l => l.StartsWith(path + " \""));
            return line.Substring(path.Length + 2).TrimEnd('"');
        }

        [Fact]
        public void OneKeyOrderSendsTheDesignToTheMallAndOpensItsOrderPage()
        {
            OpenTheFirstHotDesign();
            // Ordering opens exactly one address, the mall's autologin carrying the new order's
            // url_code, and closes the shop panel.
            var opened = Opened("click Shop", "click " + Shop + "Order");
            var order = Last("mall_orders");
            Assert.Equal(new[] { "http://mall.example/vroom_autologin.php?url_code=" + order["url_code"] }, opened);
            // The order's goods are formatted as id×number and joined with spaces.
            Assert.Equal("506×1 526×1 531×2", string.Join(" ", order["goods"].AsArray().Select(g => g["goods_id"] + "×" + g["num"])));
            Assert.Equal("1", (string)order["user_id"]);
            Assert.Equal("0", (string)order["status"]);
            Assert.Contains("api.example/app1/order/order_buy_check", App.Server.Requests);
            Assert.DoesNotContain(Shop, App.Screen());
        }

        [Fact]
        public void BuyingAFavouriteProductOrdersItAtTheMall()
        {
            App.Start();
            App.Login();
            const string F = "Canvas/MainPage/FavorPage/ProductGrid/Products/";
            App.Do("click MyFavor", "click Canvas/MainPage/FavorPage/ProductButton");
            // The mouse is moved onto the product grid before its Buy button is clicked.
            var opened = Opened("mouse 1090 360", "click " + F + "ProductInfo/Buy");
            var order = Last("mall_orders");
            Assert.Equal(new[] { "http://mall.example/vroom_autologin.php?url_code=" + order["url_code"] }, opened);
            Assert.Equal("510×1", string.Join(" ", order["goods"].AsArray().Select(g => g["goods_id"] + "×" + g["num"])));
        }

        [Fact]
        public void AWeChatTopUpWaitsUnpaidUntilTheBillingServiceMarksItPaid()
        {
            App.Start();
            App.Login();
            // The third dropdown item opens the pay page.
            var screen = App.Do("click Menu", "click DropdownItem[2]", "screen");
            Assert.Contains(Pay + "Member \"alice\"", screen);
            Assert.Contains(Pay + "Balance \"余额 :  <color=#FF5D5DFF><size=24><b>128.50</b></size></color>  元\"", screen);
            Assert.Contains(Pay + "Notice \"现在成为年卡会员，立即享受极致体验!\"", screen);
            Assert.Contains(Pay + "Month/Price \"39\"", screen);
            Assert.Contains(Pay + "Year/Days \"365\"", screen);

            // no way or no plan chosen: refused
            Assert.Contains("Canvas/Dialog/Body \"请选择支付的方式\"", App.Do("click Confirm", "screen"));
            Assert.Contains("Canvas/Dialog/Body \"请选择确认充值类型\"", App.Do("click AffirmativeButton", "click Wechat", "click Confirm", "screen"));
            Assert.DoesNotContain("api.example/app1/order/order_product", App.Server.Requests);

            screen = App.Do("click AffirmativeButton", "click Month", "click Confirm", "screen");
            var order = Last("pay_orders");
            // These are the stored fields of the new order as strings; status "0" means it is
            // still unpaid.
            Assert.Equal(new[] { "1", "4", "2", "39", "0" }, new[] { "user_id", "order_type", "pay_type", "order_money", "status" }.Select(k => (string)order[k]));
            Assert.Contains(WX + "OrderNumber \"订单号码：<color=#83BE3BFF>" + order["order_number"] + "</color>\"", screen);
            Assert.Contains(WX + "Price \"39\"", screen);
            Assert.DoesNotContain(Pay, screen);

            // unpaid, the page keeps asking
            screen = App.Do("wait 7", "screen");
            Assert.Contains(WX + "Title \"微信支付\"", screen);
            Assert.True(App.Server.Requests.Count(r => r == "api.example/app1/order/order_status") >= 3);
            Assert.Equal("0", (string)Last("pay_orders")["status"]);

            // SetOrderStatus reports whether it changed the order; "1" here marks it paid, and "2"
            // in the next test marks it failed.
            Assert.True(App.Server.SetOrderStatus((string)order["order_number"], "1"));
            Assert.Contains("Canvas/Snackbar/Text \"支付成功！\"", WaitFor("支付成功！"));
            Assert.DoesNotContain(WX, App.Do("wait 3", "screen"));
        }

        [Fact]
        public void AFailedWeChatPaymentClosesThePage()
        {
            App.Start();
            App.Login();
            App.Do("click Menu", "click DropdownItem[2]", "click Season", "click Wechat", "click Confirm");
            App.Server.SetOrderStatus((string)Last("pay_orders")["order_number"], "2");
            Assert.Contains("Canvas/Snackbar/Text \"支付失败，请重新下单！\"", WaitFor("支付失败"));
            Assert.DoesNotContain(WX, App.Do("wait 2", "screen"));
        }

        [Fact]
        public void AnAlipayTopUpOpensAlipayAndChecksWhenTheUserSaysPaid()
        {
            App.Start();
            App.Login();
            // Choosing Alipay opens the Alipay address with the order number and shows the order
            // on the in-app page.
            var opened = Opened("click Menu", "click DropdownItem[2]", "click Year", "click Alipay", "click Confirm");
            var order = (string)Last("pay_orders")["order_number"];
            Assert.Equal(new[] { "http://api.example/app1/order/alipay_pc?order_number=" + order }, opened);
            var screen = App.Screen();
            Assert.Contains(Ali + "OrderNumber \"您的订单已经提交成功，请记住您的订单号:" + order + "\"", screen);
            Assert.Contains(Ali + "Price \"299\"", screen);

            // Paid checks the status once; an unpaid order only brings up a snackbar.
            Assert.Contains("Canvas/Snackbar/Text \"亲，还没有支付哦！\"", App.Do("click Paid", "screen"));
            App.Server.SetOrderStatus(order, "1");
            WaitFor("支付成功！");
            Assert.DoesNotContain(Ali, App.Do("wait 3", "screen"));
        }

        [Fact]
        public void DroppedTopUpRequestsShowNoPayPageNoPaymentsAndKeepThePage()
        {
            App.Start();
            App.Login();
            int orders = App.Server.State.List("pay_orders").Count;
            // With order_product unanswered, no pay page opens and the server's order count stays
            // the same.
            App.Server.Dropped.Add("api.example/app1/order/order_product");
            var screen = App.Do("click Menu", "click DropdownItem[2]", "click Wechat", "click Month", "click Confirm", "screen");
            Assert.DoesNotContain(WX, screen);
            Assert.Equal(orders, App.Server.State.List("pay_orders").Count);
            // the order is made, its QR code request is dropped
            App.Server.Dropped.Add("api.example/app1/order/qrcode_wxpay");
            App.Server.Dropped.Remove("api.example/app1/order/order_product");
            Assert.DoesNotContain(WX, App.Do("click Confirm", "screen"));
            Assert.Equal("0", (string)Last("pay_orders")["status"]);

            App.Server.Dropped.Add("api.example/app1/order/pay_list");
            // With pay_list unanswered the recharge list stays empty; with user_account_mes
            // unanswered the reopened pay page still shows the plan prices, and no exception is
            // logged.
            Assert.Empty(Column(App.Do("click ViewPayList", "click RechargeTab", "screen"), "Recharges", "Number"));
            App.Server.Dropped.Add("api.example/app1/order/user_account_mes");
            Assert.Contains(Pay + "Month/Price \"39\"", App.Do("click Back", "click Back", "click Menu", "click DropdownItem[2]", "screen"));
            Assert.False(World.Logged("Exception"));
        }

        [Fact]
        public void TheBalanceAndPaymentHistoryArePagedAndBackLeavesThem()
        {
            App.Start();
            App.Login();
            var screen = App.Do("click Menu", "click DropdownItem[2]", "click ViewPayList", "screen");
            Assert.Contains(List + "Balances/Balance \"余额: <color=#ff5d5d> <size=24><b>128.50</b></size></color> 元\"", screen);
            // Balances show four per page; "1/3" and a last page of two make 4 + 4 + 2 = 10
            // entries.
            Assert.Equal(new[] { "C1010", "C1009", "C1008", "C1007" }, Column(screen, "Balances", "Id"));
            Assert.Contains(List + "Balances/Row0/Desc \"保存方案：现代极简两居\"", screen);
            Assert.Contains(List + "Balances/Pager/Page \"1/3\"", screen);
            screen = App.Do("click " + List + "Balances/Pager/Next", "click " + List + "Balances/Pager/Next", "screen");
            Assert.Equal(new[] { "C1002", "C1001" }, Column(screen, "Balances", "Id"));

            // newest first; a row shows the order number
            screen = App.Do("click RechargeTab", "screen");
            Assert.DoesNotContain(List + "Balances", screen);
            // Recharges are likewise four per page, and the last page holds one, so 4 + 4 + 1 = 9
            // entries; Previous brings back a full page.
            Assert.Equal(new[] { "2024090309300039", "2024080309300038", "2024070309300037", "2024060309300036" }, Column(screen, "Recharges", "Number"));
            Assert.Equal(new[] { "付款失败", "付款成功", "付款成功", "未付款" }, Column(screen, "Recharges", "Status"));
            Assert.Contains(List + "Recharges/Row1/PayType \"微信\"", screen);
            Assert.Contains(List + "Recharges/Row2/Type \"Vip充值（月卡）\"", screen);
            screen = App.Do("click " + List + "Recharges/Pager/Next", "click " + List + "Recharges/Pager/Next", "screen");
            Assert.Equal(new[] { "2024010309300031" }, Column(screen, "Recharges", "Number"));
            Assert.Equal(4, Column(App.Do("click " + List + "Recharges/Pager/Previous", "screen"), "Recharges", "Number").Length);

            // The first Back returns to the pay page, the second leaves it, and the menu reopens
            // it.
            screen = App.Do("click Back", "screen");
            Assert.DoesNotContain(List, screen);
            Assert.Contains(Pay + "Title", screen);
            Assert.DoesNotContain(Pay, App.Do("click Back", "screen"));
            Assert.Contains(Pay + "Title", App.Do("click Menu", "click DropdownItem[2]", "screen"));
        }

        [Fact]
        public void TheBalanceWithNoAnswerStaysEmptyAndLoadsWhenOpenedAgain()
        {
            App.Start();
            App.Login();
            // The unanswered balance_list leaves the list empty without an exception; after Clear,
            // reopening the list loads it.
            App.Server.Dropped.Add("api.example/app1/order/balance_list");
            var screen = App.Do("click Menu", "click DropdownItem[2]", "click ViewPayList", "screen");
            Assert.Empty(Column(screen, "Balances", "Id"));
            Assert.False(World.Logged("Exception"));
            App.Server.Dropped.Clear();
            screen = App.Do("click Back", "click ViewPayList", "screen");
            Assert.Equal(new[] { "C1010", "C1009", "C1008", "C1007" }, Column(screen, "Balances", "Id"));
        }

        static string[] Column(string screen, string list, string field)
        {
            // Reads only Row0 to Row3, since a page holds four rows, and skips rows that have no
            // line for the field.
            var rows = Enumerable.Range(0, 4).Select(i => List + list + "/Row" + i + "/" + field);
            return rows.Where(r => screen.Contains(r + " \"")).Select(r => Text(screen, r)).ToArray();
        }
    }
}
