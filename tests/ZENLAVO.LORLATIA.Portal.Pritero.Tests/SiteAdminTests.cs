/*
 * Exercises the site administrator's screens as rendered components: the channel grid with adding,
 * copying and workspace removal, the site settings with the default EULA, and the preview of an
 * unpublished channel's login page. A shared SignIn helper picks the admin or channel login page,
 * waits until the route leaves it, then navigates to the page under test. Click retries until a
 * matching enabled button exists. Several tests check both the rendered markup and the Store the
 * API writes to, and some reload a page by navigating away and back.
 */
using Bunit;
using PortalApi;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The site administrator's pages: the channel list, site settings, the preview of a channel's sign-in pages.
    /// </summary>
    public class SiteAdminTests : PortalTest
    {
        private const string Admin = "admin@demo.test";

        private IRenderedComponent<App> SignIn(string email, string page)
        {
            // Only the admin account signs in at admin/login; any other email goes to the demo
            // channel's login, always with the shared Password.
            var app = Open(email == Admin ? "admin/login" : "demo/login");
            app.WaitForElement("#email");
            app.Find("#email").Change(email);
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            // The comparison ignores case, so both the admin and channel login routes count as not
            // yet signed in.
            app.WaitForAssertion(() => Assert.DoesNotContain("/login", CurrentUri, StringComparison.OrdinalIgnoreCase));
            Navigation.NavigateTo(page);
            return app;
        }

        private static void Click(IRenderedComponent<App> app, string text, string within = "")
        {
            // First throws while no enabled button with exactly this trimmed text is rendered, and
            // WaitForAssertion retries until one appears or times out. The within selector scopes
            // the search, so ".k-window" picks the dialog's Save over the page's. With the default
            // empty scope the selector is " button", which matches every button.
            app.WaitForAssertion(() => app.FindAll(within + " button").First(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click());
        }

        private List<string> ChannelNames(IRenderedComponent<App> app)
        {
            // Reads the first cell of every grid row, in grid order.
            return app.FindAll(".k-grid tbody tr td:first-child").Select(cell => cell.TextContent).ToList();
        }

        [Fact]
        public void NewAndCopiedChannelsAreListedAndTheCopyOpensAtItsAlias()
        {
            var app = SignIn(Admin, "admin/channels");
            app.WaitForAssertion(() => Assert.Equal(new[] { "Demo Channel" }, ChannelNames(app)));

            Click(app, "Add Channel");
            app.Find("input[title='Add Channel Name']").Change("North Region");
            app.Find("input[title='Add Channel Api Id']").Change("north-api");
            app.Find("input[title='Add Channel Api Key']").Change("north-key");
            Click(app, "Save");
            // Store.Channels[1] is the channel just added after the seeded one, and saving it
            // opens that channel's configuration page by its style id.
            app.WaitForAssertion(() => Assert.EndsWith("/admin/channelConfiguration/" + Store.Channels[1].Style.Id, CurrentUri));

            Navigation.NavigateTo("admin/channels");
            Click(app, "Copy Channel");
            // Only enabled channels can be copied: the new channel is not published yet.
            Assert.Equal(new[] { "", "Demo Channel" }, app.FindAll(".k-window option").Select(o => o.TextContent));
            app.Find(".k-window select").Change("0");
            app.Find(".k-window input[title='Add Channel Name']").Change("Demo Copy");
            Click(app, "Copy");
            // Index 2 is the copy, the third channel in the store.
            app.WaitForAssertion(() => Assert.EndsWith("/admin/channelConfiguration/" + Store.Channels[2].Style.Id, CurrentUri));

            Navigation.NavigateTo("admin/channels");
            app.WaitForAssertion(() => Assert.Equal(new[] { "Demo Channel", "North Region", "Demo Copy" }, ChannelNames(app)));
            Navigation.NavigateTo("democopy/login");
            // The copy answers at democopy and shows the copied channel's login title, not its own
            // name.
            app.WaitForAssertion(() => Assert.Equal("Sign in to the Demo Channel", app.Find("#primary-login-form h2").TextContent));
        }

        [Fact]
        public void DeletedWorkspaceIsNoLongerMarkedAndCannotBeRemovedAgain()
        {
            var app = SignIn(Admin, "admin/channels");
            app.WaitForAssertion(() => Assert.Equal("Exists", app.Find(".k-grid .badge").TextContent));

            app.Find(".k-grid-RemoveChannel").Click();
            Click(app, "Delete");

            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-grid .badge")));
            // Once the workspace is gone, the remove command is disabled, so it cannot run a
            // second time.
            Assert.True(app.Find(".k-grid-RemoveChannel").HasAttribute("disabled"));
            Assert.False(Store.Channel(ChannelId).WorkspaceExists);
        }

        [Fact]
        public void SavedSiteNameAndEULAComeBackOnReload()
        {
            var app = SignIn(Admin, "admin/siteSettings");
            app.WaitForElement("input[title='Site Name']").Change("Regional Portal");
            Click(app, "Save");
            Click(app, "Channel Defaults");
            Click(app, "Edit");
            app.Find("textarea[title='EULA']").Change("<p>New terms of use</p>");
            Click(app, "Save", ".k-window");
            // The page does not render again once a save is answered, so the store is polled.
            SpinWait.SpinUntil(() => Store.Site.DefaultChannelSettings.EULAContent == "<p>New terms of use</p>", TimeSpan.FromSeconds(30));
            Assert.Equal(("Regional Portal", "<p>New terms of use</p>"), (Store.Site.SiteName, Store.Site.DefaultChannelSettings.EULAContent));

            // Navigating away and back makes the settings page load again, so the checks below
            // read what was saved and not what was typed.
            Navigation.NavigateTo("admin/channels");
            Navigation.NavigateTo("admin/siteSettings");
            app.WaitForAssertion(() => Assert.Equal("Regional Portal", app.Find("input[title='Site Name']").GetAttribute("value")));
            Click(app, "Channel Defaults");
            Click(app, "View");
            // The saved HTML is shown as text without its tags, so "<p>New terms of use</p>" reads
            // "New terms of use".
            app.WaitForAssertion(() => Assert.Equal("New terms of use", app.Find(".viewTextAreaContent").TextContent));
        }

        [Fact]
        public void UnchangedEULASaveKeepsTheText()
        {
            var app = SignIn(Admin, "admin/siteSettings");
            Click(app, "Channel Defaults");
            Click(app, "Edit");
            // Saving without touching the textarea must neither blank nor alter the seeded text
            // checked below.
            Click(app, "Save", ".k-window");

            Navigation.NavigateTo("admin/channels");
            Navigation.NavigateTo("admin/siteSettings");
            Click(app, "Channel Defaults");
            Click(app, "View");
            app.WaitForAssertion(() => Assert.Equal("By using this portal you agree to its terms of use.", app.Find(".viewTextAreaContent").TextContent));
        }

        [Fact]
        public void PreviewShowsTheWorkspacesLoginText()
        {
            // Saved as the channel configuration saves it, not published.
            var draft = AdminEndpoints.Workspace(Store.Channel(ChannelId)).Channel;
            // The draft is built from the workspace view of the channel and stored before sign-in,
            // so the preview already finds it on its first load.
            draft.LoginStyle.PrimaryTitle = "Sign in to the unpublished channel";
            Store.ChannelDrafts[ChannelId] = draft;
            var app = SignIn(Admin, $"admin/preview/{ChannelId}/login");

            app.WaitForAssertion(() => Assert.Equal("Sign in to the unpublished channel", app.Find("#primary-login-form h2").TextContent));
            // The header still names the channel, while the form shows the draft's title.
            Assert.Contains("Demo Channel", app.Find("#l-header").TextContent);
        }

        [Fact]
        public void ChannelUserIsNotAuthorizedForTheChannelListOrAPreview()
        {
            var app = SignIn("owner@demo.test", "admin/channels");
            app.WaitForAssertion(() => Assert.Equal("You are not authorized to access this resource.", app.Find("main").TextContent));

            // The preview route is refused too, and the guest form must not render behind the
            // message.
            Navigation.NavigateTo($"admin/preview/{ChannelId}/guestlogin");
            app.WaitForAssertion(() => Assert.Contains("You are not authorized to access this resource.", app.Markup));
            Assert.Empty(app.FindAll("#guest-login-form"));
        }
    }
}
