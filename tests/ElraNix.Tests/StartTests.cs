/*
 * Drives the login page through scripted input against the test server. It covers refused and
 * accepted logins, a remembered login across restarts, a login pressed twice, a re-login after the
 * token changes, the links to the mall's pages, the version check and logging out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace ElraNix.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoginRefusesAWrongPasswordAndEmptyFieldsThenReachesTheMainPage()
        {
            App.Start();
            var screen = App.Screen();
            Assert.Contains("Canvas/LoginPage/Login <Button>", screen);
            Assert.DoesNotContain("WrongPassword", screen);

            // The password is typed empty; this attempt still reaches the login endpoint, as the
            // count of two requests below shows.
            screen = App.Do("type Account alice", "type Password", "click Login", "screen");
            Assert.Contains("Canvas/LoginPage/WrongPassword \"密码或账号错误！\"", screen);
            Assert.DoesNotContain("MainPage", screen);

            screen = App.Login("alice", "nope");
            Assert.Contains("Canvas/LoginPage/WrongPassword", screen);
            Assert.DoesNotContain("MainPage", screen);
            Assert.Equal(2, App.Server.Requests.Count(r => r == "api.example/app1/index/login"));

            screen = App.Login("alice", "alice123");
            Assert.DoesNotContain("LoginPage", screen);
            // The user name is shown with a space on each side; alice has an unread mark, while
            // bob below has none.
            Assert.Contains("Canvas/MainPage/TitleUIView/UserName \" alice \"", screen);
            Assert.Contains("Canvas/MainPage/TitleUIView/UnreadMark", screen);
        }

        [Fact]
        public void RememberedLoginLogsInOnTheNextStart()
        {
            App.Start();
            App.Do("type Account bob", "type Password bob456", "click AutoLogin", "click Login");
            Assert.Equal("true", PlayerPrefs.GetString("IsAutoLogin"));
            // keepData keeps the saved preferences, so the remembered login signs bob in without
            // the login page.
            App.Start(keepData: true);
            var screen = App.Screen();
            Assert.Contains("Canvas/MainPage/TitleUIView/UserName \" bob \"", screen);
            Assert.DoesNotContain("UnreadMark", screen);

            // DropdownItem[6] is log out. Logging in again with AutoLogin clicked once more turns
            // the remembered login off, so the next start fills in the account but not the
            // password.
            App.Do("click Settings", "click DropdownItem[6]");
            App.Do("click AutoLogin", "click Login");
            App.Start(keepData: true);
            screen = App.Screen();
            Assert.Contains("Canvas/LoginPage/Account [bob]", screen);
            Assert.Contains("Canvas/LoginPage/Password []", screen);
            Assert.DoesNotContain("MainPage", screen);
        }

        [Fact]
        public void LoginPressedAgainBeforeItsAnswerLogsInOnceAndAReLoginKeepsTheNewToken()
        {
            App.Start();
            App.Do("type Account alice", "type Password alice123");
            // The first press goes straight through UserActions without letting the app answer,
            // and the second press comes before that answer; a single version request shows the
            // login ran through once.
            UserActions.Click(World.Find("Login"));
            var screen = App.Do("click Login", "screen");
            Assert.Contains("Canvas/MainPage/TitleUIView/UserName \" alice \"", screen);
            Assert.Equal(1, App.Server.Requests.Count(r => r == "api.example/app1/index/version"));

            // the session ended elsewhere; a re-login carries the token the server issued now
            App.Server.State.Tokens["1"] = "from-another-login";
            // ReLogin must store the token the server holds now, along with the password it was
            // given.
            APIConnection.instance.ReLogin("alice", "alice123");
            UserActions.Settle();
            Assert.Equal(App.Server.State.Tokens["1"], LoginUI.userData.data.token);
            Assert.Equal("alice123", LoginUI.userData.data.password);
        }

        [Fact]
        public void ForgotPasswordAndRegisterOpenTheMallsPages()
        {
            App.Start();
            var opened = new System.Collections.Generic.List<string>();
            // The list collects each URL the app opens; the finally unhooks it so later tests are
            // not affected.
            Application.urlOpened += opened.Add;
            try { App.Do("click ForgotPassword", "click Register"); }
            finally { Application.urlOpened -= opened.Add; }
            Assert.Equal(new[] { "http://mall.example/findPwd.php", "http://mall.example/register.php" }, opened);
        }

        [Fact]
        public void VersionCheckAfterLoginOpensTheUpdateOnlyForANewerVersion()
        {
            App.Start();
            App.Login();
            Assert.DoesNotContain("UpdateBG", App.Screen());
            Assert.Contains("api.example/app1/index/version", App.Server.Requests);

            // A second start without kept data needs a fresh login. The server's version is raised
            // to 1.3 before it, so the check after login shows the update page with that number.
            App.Start();
            App.Server.State.Root["version"]["version_number"] = "1.3";
            var screen = App.Login();
            Assert.Contains("Canvas/UpdateBG", screen);
            Assert.Contains("1.3", screen);
        }

        [Fact]
        public void LoggingOutReturnsToTheLoginPage()
        {
            App.Start();
            App.Login();
            var screen = App.Do("click Settings", "screen");
            Assert.Contains("DropdownItem[6] \"退出登录\"", screen);
            screen = App.Do("click DropdownItem[6]", "screen");
            Assert.Contains("Canvas/LoginPage/Login <Button>", screen);
            Assert.DoesNotContain("MainPage", screen);
        }
    }
}
