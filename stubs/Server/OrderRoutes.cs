// Stand-in for the app server's order and payment endpoints (api.example/app1/order/*: membership, orders, their status,
// the Alipay and WeChat pay pages, balance and payment history) and the mall's order pages (mall.example): every order
// is stored unpaid and stays so; only a test's own call (SetOrderStatus) marks one paid or failed.
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace Server
{
    public sealed partial class ServerApp
    {
        /// <summary>The membership plans by order_type: "4" month, "5" season, "6" year, and the price rule's field of each.</summary>
        static readonly string[][] Plans = { new[] { "4", "type_yue" }, new[] { "5", "type_ji" }, new[] { "6", "type_nian" } };

        void RegisterOrderRoutes()
        {
            Route("api.example/app1/order/order_buy_check", BuyCheck);
            Route("api.example/app1/order/order_status", OrderStatus);
            Route("api.example/app1/order/order_product", CreateOrder);
            Route("api.example/app1/order/qrcode_wxpay", WXPayQRCode);
            Route("api.example/app1/order/wxpay_qrcode/*", r => new Raw { Data = Images.QRCode, ContentType = "image/png" });
            Route("api.example/app1/order/alipay_pc", AlipayPage);
            Route("api.example/app1/order/user_account_mes", AccountInfo);
            Route("api.example/app1/order/balance_list", BalanceList);
            Route("api.example/app1/order/pay_list", PayList);
            Route("mall.example/vroom_order.php", MallOrder);
            Route("mall.example/vroom_autologin.php", MallAutoLogin);
        }

        /// <summary>For tests only, as the billing service would: sets a membership order's status ("1" paid, "2" failed),
        /// with the time it ended; false for an unknown order_number.</summary>
        public bool SetOrderStatus(string orderNumber, string status)
        {
            lock (gate)
            {
                var order = State.Find(State.List("pay_orders"), "order_number", orderNumber);
                if (order == null) return false;
                order["status"] = status;
                order["end_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                return true;
            }
        }

        /// <summary>1001 when the user may order (logged in).</summary>
        object BuyCheck(Req r)
        {
            return Authed(r) == null ? NotLoggedIn() : Reply("1001", "可以下单");
        }

        /// <summary>1001 with the status of one of the user's orders ("0" unpaid, "1" paid, "2" failed), 1002 for another.</summary>
        object OrderStatus(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var order = State.Find(State.List("pay_orders"), "order_number", r["order_number"] ?? "");
            if (order == null || (string)order["user_id"] != (string)user["user_id"]) return Reply("1002", "订单不存在");
            return Reply("1001", "成功", new JsonObject { ["status"] = (string)order["status"] });
        }

        /// <summary>A membership order: 1000 for an unknown plan (order_type) or way (pay_type "1" Alipay, "2" WeChat), 1002
        /// when order_money is not the plan's price (the rule's *_yuan), else stored unpaid in "pay_orders" and 1001 with
        /// its order_number and pay_type.</summary>
        object CreateOrder(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var plan = Plans.FirstOrDefault(p => p[0] == r["order_type"]);
            if (plan == null || (r["pay_type"] != "1" && r["pay_type"] != "2")) return Reply("1000", "参数错误");
            if ((string)State.Root["price_rule"][plan[1] + "_yuan"] != r["order_money"]) return Reply("1002", "订单金额有误");
            var id = State.NewId();
            var now = DateTimeOffset.UtcNow;
            var order = new JsonObject
            {
                ["order_id"] = id, ["user_id"] = (string)user["user_id"], ["order_number"] = now.ToString("yyyyMMddHHmmss") + id,
                ["order_name"] = r["order_name"], ["order_money"] = r["order_money"], ["pay_type"] = r["pay_type"], ["order_type"] = plan[0],
                ["add_time"] = now.ToUnixTimeSeconds().ToString(), ["end_time"] = null, ["status"] = "0", ["alipay_trade_no"] = null
            };
            State.List("pay_orders").Add(order);
            return Reply("1001", "下单成功", new JsonObject { ["order_number"] = (string)order["order_number"], ["pay_type"] = r["pay_type"] });
        }

        /// <summary>The address of the QR code of an unpaid WeChat order, as plain text; 404 for another order.</summary>
        object WXPayQRCode(Req r)
        {
            var order = State.Find(State.List("pay_orders"), "order_number", r["order_number"] ?? "");
            if (order == null || (string)order["pay_type"] != "2" || (string)order["status"] != "0") return Page(404, "没有待支付的订单");
            return new Raw { Data = Encoding.UTF8.GetBytes("http://api.example/app1/order/wxpay_qrcode/" + order["order_number"] + ".png"), ContentType = "text/plain; charset=utf-8" };
        }

        /// <summary>The Alipay checkout page of an order: its number, name, money and whether it waits for payment.</summary>
        object AlipayPage(Req r)
        {
            var order = State.Find(State.List("pay_orders"), "order_number", r["order_number"] ?? "");
            if (order == null) return Page(404, "订单不存在");
            return Page(200, "支付宝收银台：订单 " + order["order_number"] + " " + order["order_name"] + " " + order["order_money"] + " 元 " +
                ((string)order["status"] == "0" ? "待支付" : "已处理"));
        }

        /// <summary>1001 with the user's membership (user_mes: name, account, balance, user_type "0" none, "1" month, "2"
        /// season, "3" year, its begin and end) and the price rule.</summary>
        object AccountInfo(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var account = State.Find(State.List("accounts"), "user_id", (string)user["user_id"]);
            var mes = new JsonObject();
            foreach (var key in new[] { "user_name", "user_id", "headimg", "default_img" }) mes[key] = (string)user[key];
            foreach (var key in new[] { "account_id", "balance", "user_type", "begin_time", "end_time" }) mes[key] = account == null ? null : (string)account[key];
            if (account == null) { mes["balance"] = "0"; mes["user_type"] = "0"; }
            return Reply("1001", "成功", new JsonObject { ["user_mes"] = mes, ["rule"] = State.Root["price_rule"].DeepClone() });
        }

        /// <summary>The user's spending, newest first, a page at a time, with the count and the balance; 1002 (with the
        /// balance and an empty list) when there is none.</summary>
        object BalanceList(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var id = (string)user["user_id"];
            var account = State.Find(State.List("accounts"), "user_id", id);
            var mine = State.List("costs").OfType<JsonObject>().Where(c => (string)c["user_id"] == id).Reverse().ToList();
            var data = new JsonObject
            {
                ["count"] = mine.Count.ToString(),
                ["balance"] = account == null ? "0" : (string)account["balance"],
                ["list"] = State.Page(mine, r.Int("page", 0), r.Int("page_num", 20))
            };
            return Reply(mine.Count == 0 ? "1002" : "1001", mine.Count == 0 ? "没有消费记录" : "成功", data);
        }

        /// <summary>The user's membership orders (paid or not), newest first, a page at a time, with the count; 1002 when
        /// there are none.</summary>
        object PayList(Req r)
        {
            var user = Authed(r);
            if (user == null) return NotLoggedIn();
            var mine = State.List("pay_orders").OfType<JsonObject>().Where(o => (string)o["user_id"] == (string)user["user_id"]).Reverse().ToList();
            if (mine.Count == 0) return Reply("1002", "没有充值记录");
            return Reply("1001", "成功", new JsonObject { ["count"] = mine.Count.ToString(), ["list"] = State.Page(mine, r.Int("page", 0), r.Int("page_num", 20)) });
        }

        /// <summary>A mall order from the app (user_name, password and order_data {"order": [{goods_id, num}]}): 1002 for a
        /// wrong name or password, 1000 for an empty order or unknown goods, else stored unpaid in "mall_orders" and 1003
        /// with the url_code of the mall page that logs the user in and shows the order.</summary>
        object MallOrder(Req r)
        {
            var user = State.List("users").OfType<JsonObject>().FirstOrDefault(u => (string)u["user_name"] == r["user_name"]);
            if (user == null || (string)user["password"] != r["password"]) return Reply("1002", "用户名或密码错误");
            JsonArray lines;
            try { lines = JsonNode.Parse(r["order_data"] ?? "")["order"].AsArray(); }
            catch (Exception) { return Reply("1000", "订单数据有误"); }
            var goods = new JsonArray();
            double amount = 0;
            foreach (var line in lines)
            {
                var product = State.Find(State.List("products"), "goods_id", (string)line["goods_id"]);
                int num;
                if (product == null || !int.TryParse((string)line["num"], out num) || num < 1) return Reply("1000", "订单数据有误");
                amount += num * double.Parse((string)product["user_price"]);
                goods.Add(new JsonObject { ["goods_id"] = (string)product["goods_id"], ["goods_name"] = (string)product["goods_name"], ["num"] = num.ToString(), ["price"] = (string)product["user_price"] });
            }
            if (goods.Count == 0) return Reply("1000", "订单数据有误");
            var order = new JsonObject
            {
                ["order_id"] = State.NewId(), ["user_id"] = (string)user["user_id"], ["goods"] = goods, ["amount"] = amount.ToString(),
                ["status"] = "0", ["url_code"] = Guid.NewGuid().ToString("N")
            };
            State.List("mall_orders").Add(order);
            return Reply("1003", "请到商城完成下单", new JsonObject { ["url_code"] = (string)order["url_code"] });
        }

        /// <summary>The mall page a url_code opens: the order's user, goods, total and that it waits for payment.</summary>
        object MallAutoLogin(Req r)
        {
            var order = State.Find(State.List("mall_orders"), "url_code", r["url_code"] ?? "");
            if (order == null) return Page(404, "链接无效");
            var user = State.User((string)order["user_id"]);
            var lines = order["goods"].AsArray().Select(g => g["goods_name"] + " ×" + g["num"] + " ￥" + g["price"]);
            return Page(200, user["user_name"] + " 的订单 " + order["order_id"] + "：" + string.Join("，", lines) + "；合计 ￥" + order["amount"] + "，待付款");
        }

        static Raw Page(int status, string text)
        {
            return new Raw { Data = Encoding.UTF8.GetBytes("<html><body><p>" + text + "</p></body></html>"), ContentType = "text/html; charset=utf-8", Status = status };
        }
    }
}
