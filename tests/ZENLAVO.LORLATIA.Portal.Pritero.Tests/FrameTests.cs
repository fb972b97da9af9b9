/*
 * Tests the signed-in frames by rendering the client's App against the per-test backend that
 * PortalTest sets up. Each test signs in through the login form, then checks the frame's markup,
 * the current address, the fake browser's storage or the backend Store. The user tests pass
 * organisation management as the returnUrl, so they check the frame around that page. The admin
 * tests open the admin login instead. The two SignIn overloads keep filling the form apart from
 * opening the login page, so a test can sign out and sign in again on the same rendered App.
 */
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The signed-in frames: the user layout's EULA gate, menu and refusals, the site administrator's sign-in.
    /// Users go to organisation management, a page that keeps its own load errors, so the frame is seen by itself.
    /// </summary>
    public class FrameTests : PortalTest
    {
        /// <summary>
        /// Kept with its leading slash for the escaped returnUrl; a direct NavigateTo trims the
        /// slash to get an address relative to the base.
        /// </summary>
        private const string FramePage = "/demo/organizationmanagement";

        /// <summary>
        /// Waits only for the email field before filling in the form, so each caller waits for the
        /// result of the submit itself.
        /// </summary>
        private static void SignIn(IRenderedComponent<ZENLAVO.LORLATIA.Portal.Pritero.Client.App> app, string email, string password = Password)
        {
            app.WaitForElement("#email");
            app.Find("#email").Change(email);
            app.Find("#password").Change(password);
            app.Find("form").Submit();
        }

        /// <summary>
        /// The returnUrl makes a successful sign-in land on FramePage, so the menu and layout are
        /// checked around that page.
        /// </summary>
        private IRenderedComponent<ZENLAVO.LORLATIA.Portal.Pritero.Client.App> SignIn(string email)
        {
            var app = Open("demo/login?returnUrl=" + Uri.EscapeDataString(FramePage));
            SignIn(app, email);
            return app;
        }

        /// <summary>
        /// Opens the drawer and returns each item's trimmed text in document order, so Assert.Equal
        /// against it checks the order as well as the items.
        /// </summary>
        private static List<string> MenuItems(IRenderedComponent<ZENLAVO.LORLATIA.Portal.Pritero.Client.App> app)
        {
            app.Find(".l-page-menu-button").Click();
            app.WaitForElement(".k-drawer-item");
            return app.FindAll(".k-drawer-item").Select(item => item.TextContent.Trim()).ToList();
        }

        [Fact]
        public void UserWhoHasNotAcceptedTheEULASeesItAcceptsAndIsNotAskedAgain()
        {
            // A channel that sends users to the builder, not the dashboard, after the EULA.
            Store.Channel(ChannelId).Workspace.LoginStyle.NavigateLoggedInUserToFirmDashboard = false;
            var app = SignIn("eula@demo.test");

            // The EULA window shows before the user gets into the channel.
            app.WaitForAssertion(() => Assert.Contains("submit accurate project information", app.Find(".eula-window").TextContent));
            // Ticking the checkbox is all the test does to accept; no button is pressed
            // afterwards.
            app.Find("#acceptCheckBox").Change(true);

            // This address comes from the flag turned off above; with it turned off, acceptance
            // leads to the channel's project builder.
            app.WaitForAssertion(() => Assert.EndsWith($"/{ChannelId}/projectbuilderv2", CurrentUri));
            // Acceptance is recorded on the backend per channel, here as version 1.
            Assert.Equal(1, Store.UserByEmail("eula@demo.test").AcceptedEULAVersions[ChannelId]);

            // Signs out and in again on the same App to check that acceptance is remembered across
            // sessions.
            Navigation.NavigateTo("demo/logout");
            app.WaitForAssertion(() => Assert.EndsWith("/demo/Login", CurrentUri));
            Navigation.NavigateTo("demo/login?returnUrl=" + Uri.EscapeDataString(FramePage));
            SignIn(app, "eula@demo.test");

            // The second sign-in puts the accepted flag in local storage, and the main area
            // renders without the EULA window.
            app.WaitForAssertion(() => Assert.True(Browser.Stored<bool>(AuthService.LOCAL_STORAGE_EULA_ACCEPTED)));
            app.WaitForElement("#l-main");
            Assert.Empty(app.FindAll(".eula-window"));
        }

        [Fact]
        public void OwnersMenuHasEveryItemAndTheFirm()
        {
            var app = SignIn("owner@demo.test");

            app.WaitForAssertion(() => Assert.Contains("Bright Lighting Co.", app.Find(".l-page-menu-bar").TextContent));
            Assert.Equal(new[] { "New Project", "Dashboard", "Submittals", "File Import", "Downloads", "Manage Submittals", "Manage Batches", "Organizations", "Reports" }, MenuItems(app));
        }

        [Fact]
        public void CheckersMenuHasOnlyTheCheckersItems()
        {
            var app = SignIn("checker@demo.test");

            app.WaitForAssertion(() => Assert.Contains("Demo Plan Center", app.Find(".l-page-menu-bar").TextContent));
            Assert.Equal(new[] { "Manage Submittals", "Reports" }, MenuItems(app));
        }

        [Fact]
        public void ChannelMemberWithoutAFirmSeesTheLayoutsErrorInsteadOfThePage()
        {
            // Added to the Store before signing in: the user is a channel member with roles but
            // has no firm.
            Store.Users.Add(new PortalApi.UserRecord
            {
                Id = PortalApi.Store.NewId(),
                Email = "nofirm@demo.test",
                Password = Password,
                Channels = new List<ChannelAuthorizationRecord> { new ChannelAuthorizationRecord { ChannelId = ChannelId, Roles = new List<string> { "Builder", "Firm" } } }
            });

            var app = SignIn("nofirm@demo.test");

            // The layout's error fills #l-main, while the menu bar still renders and shows the
            // user's email.
            app.WaitForAssertion(() => Assert.Contains("You are not authorized to access this channel.", app.Find("#l-main .alert-danger").TextContent));
            Assert.Contains("nofirm@demo.test", app.Find(".l-page-menu-bar").TextContent);
        }

        [Fact]
        public void SignedInUserWhoIsNotAChannelMemberIsRefusedTheChannel()
        {
            // The site administrator signs in on the admin side but is not a member of the demo
            // channel.
            var app = Open("admin/login");
            SignIn(app, "admin@demo.test");
            app.WaitForAssertion(() => Assert.EndsWith("/admin/channels", CurrentUri));

            Navigation.NavigateTo(FramePage.TrimStart('/'));

            // The refusal replaces the whole layout, so no #l-main is rendered.
            app.WaitForAssertion(() => Assert.Contains($"Channel '{ChannelId}' not found.", app.Markup));
            Assert.Empty(app.FindAll("#l-main"));
        }

        [Fact]
        public void SignedOutVisitorToTheAdminPagesSignsInAsSiteAdministrator()
        {
            var app = Open("admin/channels");

            // A signed-out visitor is redirected to the capitalised Login route.
            app.WaitForAssertion(() => Assert.EndsWith("/admin/Login", CurrentUri));
            SignIn(app, "admin@demo.test");

            app.WaitForAssertion(() => Assert.EndsWith("/admin/channels", CurrentUri));
            app.WaitForAssertion(() => Assert.Contains("admin@demo.test", app.Find("header").TextContent));
            Assert.Contains("Channels", app.Find("header .k-menu").TextContent);
        }

        [Fact]
        public void WrongAdminPasswordShowsTheServersMessage()
        {
            var app = Open("admin/login");
            SignIn(app, "admin@demo.test", "not-the-password");

            // The server's message is shown, the address stays on the lowercase login page, and no
            // auth token is stored.
            app.WaitForAssertion(() => Assert.Contains("Email or password is incorrect.", app.Find(".alert-danger").TextContent));
            Assert.EndsWith("/admin/login", CurrentUri);
            Assert.False(Browser.LocalStorage.ContainsKey(AuthService.LOCAL_STORAGE_AUTH_TOKEN));
        }
    }
}
