/*
 * Drives the organization management page through bUnit as the demo channel's owner, checking both
 * the rendered markup and the Store behind the API. Each test signs in with OpenAsOwner, acts
 * through buttons found by text or title, and relies on WaitForAssertion to retry until
 * asynchronous renders land. Reopen and OpenLink dispose the rendered components and render App
 * anew, so checks made afterwards show what was persisted rather than state held in the old
 * components. Reads of Store run inside lock (Store), so they don't overlap other code that locks
 * the same object.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    public class OrganizationManagementTests : PortalTest
    {
        /// <summary>
        /// The seed's pending invitation, to pending@demo.test.
        /// </summary>
        private const string PendingInviteId = "64a1f0c2b3d4e5f6000c0002";

        /// <summary>
        /// The method waits for the dashboard URI before navigating, so sign-in has finished before
        /// the page changes.
        /// </summary>
        private IRenderedComponent<App> OpenAsOwner()
        {
            var app = Open("demo/login");
            app.WaitForElement("#primary-login-form");
            app.Find("#email").Change("owner@demo.test");
            app.Find("#password").Change(Password);
            app.Find("#primary-login-form form").Submit();
            app.WaitForAssertion(() => Assert.EndsWith("/demo/FirmDashboard", CurrentUri));
            Navigation.NavigateTo("demo/organizationmanagement");
            return Loaded(app);
        }

        /// <summary>
        /// Loads the page again, as a reload in the browser does.
        /// </summary>
        private async Task<IRenderedComponent<App>> Reopen()
        {
            // The page is rendered from scratch at the management URI, not navigated to from the
            // current one.
            return Loaded(await OpenLink("demo/organizationmanagement"));
        }

        private static IRenderedComponent<App> Loaded(IRenderedComponent<App> app)
        {
            // Find throws while no .firm-col exists, so the assertion is retried until the firm
            // list has loaded.
            app.WaitForAssertion(() => Assert.Contains("Bright Lighting Co.", app.Find(".firm-col").TextContent));
            return app;
        }

        /// <summary>
        /// Clicks the last button of that text or title, with no render between finding and clicking.
        /// </summary>
        private static Task Click(IRenderedComponent<App> app, string text)
        {
            // When several buttons match, Last picks the one latest in document order.
            return app.InvokeAsync(() => app.FindAll("button").Last(b => b.TextContent.Trim() == text || b.GetAttribute("title") == text).Click());
        }

        private static IElement Row(IRenderedComponent<App> app, string text)
        {
            // Single throws while no row, or more than one row, holds the text. Passing Row to
            // WaitForAssertion therefore waits for exactly one matching row.
            return app.FindAll(".user-row").Single(r => r.TextContent.Contains(text));
        }

        private async Task<IRenderedComponent<App>> OpenLink(string relativeUri)
        {
            // Disposing first leaves only the newly opened App rendered.
            await DisposeComponentsAsync();
            return Open(relativeUri);
        }

        [Fact]
        public async Task InvitationMadeHereMakesAnAccountOnTheCreateUserPage()
        {
            var app = OpenAsOwner();
            await Click(app, "Pending Invites");
            app.WaitForAssertion(() => Row(app, "pending@demo.test"));
            await Click(app, "Invite New User");
            app.Find("input[title=Email]").Input("new.hire@demo.test");
            // The option is picked by its visible text, and the select is changed to that option's
            // value attribute.
            app.Find("select#firm").Change(app.FindAll("select#firm option").Single(o => o.TextContent == "Bright Lighting Co.").GetAttribute("value"));
            await Click(app, "Send Invite");
            app.WaitForAssertion(() => Assert.Contains("User Invite Email Success", app.Markup));
            app.WaitForAssertion(() => Row(app, "new.hire@demo.test"));

            string token;
            // The Id of the token issued to the new address becomes the last path segment of the
            // create-user link.
            lock (Store)
            {
                token = Store.UserActionTokens.Single(t => t.Token.Username == "new.hire@demo.test").Token.Id;
            }
            app = await OpenLink($"demo/createuser/{token}");
            // The firm field comes prefilled from the invitation before anything is typed.
            app.WaitForAssertion(() => Assert.Equal("Bright Lighting Co.", app.Find("#firm").GetAttribute("value")));
            app.Find("#pass").Change("Fresh-Pass-7");
            app.Find("#confirmpass").Change("Fresh-Pass-7");
            app.Find("#name").Change("Nia Hire");
            app.Find("#emailAddress").Change("new.hire@demo.test");
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.Contains("User Successfully Created", app.Find(".k-window-title").TextContent));
            lock (Store)
            {
                // Single asserts that the new account belongs to exactly one channel holding
                // exactly one firm, with that id.
                Assert.Equal("64a1f0c2b3d4e5f6000f0001", Store.UserByEmail("new.hire@demo.test").Channels.Single().Firms.Single().ChannelFirmId);
            }
        }

        [Fact]
        public async Task CancelledInviteNoLongerOpensTheCreateUserPage()
        {
            var app = OpenAsOwner();
            await Click(app, "Pending Invites");
            // The click sits inside the retry, so it runs once the pending invitation's row has
            // rendered.
            app.WaitForAssertion(() => Row(app, "pending@demo.test").QuerySelector("button[title='Cancel User Invite']").Click());
            await Click(app, "Ok");
            app.WaitForAssertion(() => Assert.Contains("Successfully cancelled user invite to: pending@demo.test", app.Markup));
            // The test waits for the other invitation's row, showing that the list reloaded after
            // the cancellation.
            app.WaitForAssertion(() => Row(app, "invitee@demo.test"));

            // The cancelled invitation's id is used directly as the create-user token.
            app = await OpenLink($"demo/createuser/{PendingInviteId}");
            app.WaitForAssertion(() => Assert.Contains("Invalid Token to Create User", app.Markup));
        }

        [Fact]
        public async Task ManagerIsFirmAdminAndOnlyYesRemovesAMember()
        {
            var app = OpenAsOwner();
            await app.InvokeAsync(() => app.Find(".firm-col").Click());
            // The owner's switch reads Yes, so the owner is shown as firm admin.
            app.WaitForAssertion(() => Assert.Equal("Yes", Row(app, "owner@demo.test").QuerySelector(".k-switch-label").TextContent));
            // Cancel must come first. If Ok ran first, the Cancel pass would check a member who
            // was already removed.
            foreach (var answer in new[] { "Cancel", "Ok" })
            {
                await app.InvokeAsync(() => Row(app, "member@demo.test").QuerySelector("button[title='Remove User From Firm']").Click());
                // ClickAsync is awaited inside InvokeAsync, so the confirmation handler finishes
                // before the Store is read.
                await app.InvokeAsync(() => app.FindAll(".k-window button").Last(b => b.TextContent.Trim() == answer).ClickAsync(new()));
                lock (Store)
                {
                    // After Cancel the member must still have a firm, and after Ok none.
                    Assert.Equal(answer == "Cancel", Store.UserByEmail("member@demo.test").Channels.Single().Firms.Any());
                }
            }
        }

        [Fact]
        public async Task NumberAttributeWithAFractionIsSavedAndShownAgain()
        {
            var app = OpenAsOwner();
            var employees = await OpenFirmAttributes(app);
            // A value with a fraction checks that the number box neither rounds nor rejects it.
            employees.Change("24.5");
            await app.InvokeAsync(() => app.FindAll(".k-window button").Last(b => b.TextContent.Trim() == "Save").Click());
            app.WaitForAssertion(() => Assert.Contains("Successfully saved the firm:", app.Markup));
            lock (Store)
            {
                // The attribute is stored as the text "24.5".
                Assert.Equal("24.5", Store.Firms.Single(f => f.Name == "Bright Lighting Co.").Attributes.Single(a => a.Name == "EmployeeCount").Value);
            }

            app = await Reopen();
            // After a fresh load the input's value attribute shows the saved fraction again.
            Assert.Equal("24.5", (await OpenFirmAttributes(app)).GetAttribute("value"));
        }

        /// <summary>
        /// Opens Bright Lighting Co.'s Manage Firm window at its attributes; gives the Number of Employees box.
        /// </summary>
        private static async Task<IElement> OpenFirmAttributes(IRenderedComponent<App> app)
        {
            // The first button in the firm's row opens its Manage Firm window.
            await app.InvokeAsync(() => app.FindAll(".firm-row").Single(r => r.TextContent.Contains("Bright Lighting Co.")).QuerySelector("button").Click());
            app.WaitForAssertion(() => app.FindAll(".k-window button").Single(b => b.TextContent.Trim() == "Attributes").Click());
            IElement employees = null;
            // The box is assigned inside the retry, so the value returned comes from the attempt
            // that found exactly one matching row.
            app.WaitForAssertion(() => employees = app.FindAll(".k-window .user-row").Single(r => r.TextContent.Contains("Number of Employees")).QuerySelector("input"));
            return employees;
        }

        [Fact]
        public async Task MemberRoleChangeIsKept()
        {
            var app = OpenAsOwner();
            await app.InvokeAsync(() => app.Find(".firm-col").Click());
            app.WaitForAssertion(() => Row(app, "builder@demo.test").QuerySelector("button[title='User Details']").Click());
            await Click(app, "Permissions");
            // Ticking the checkbox in the Batch Manager row adds that role with no separate save
            // step.
            await app.InvokeAsync(() => app.FindAll(".k-panelbar-content .row").Single(r => r.TextContent.Contains("Batch Manager")).QuerySelector("input").Change(true));
            app.WaitForAssertion(() => Assert.Contains("Batch Manager", Row(app, "builder@demo.test").TextContent));

            app = await Reopen();
            await app.InvokeAsync(() => app.Find(".firm-col").Click());
            // Aggregate joins the badge texts with spaces, so both the set and the order of badges
            // are checked. It throws while there are no badges, which makes the wait retry.
            app.WaitForAssertion(() => Assert.Equal("Project Builder Batch Manager", Row(app, "builder@demo.test").QuerySelectorAll(".badge").Select(b => b.TextContent).Aggregate((a, b) => a + " " + b)));
            lock (Store)
            {
                // Sorting makes the check independent of the order roles are stored in, while
                // still requiring exactly these four.
                Assert.Equal(new[] { "Builder", "Firm", "Monitor", "Read" }, Store.UserByEmail("builder@demo.test").Channels.Single().Roles.OrderBy(r => r));
            }
        }

        [Fact]
        public async Task ApprovedRegistrationBecomesAFirmManagedByTheInvitedRequester()
        {
            var app = OpenAsOwner();
            await Click(app, "Pending Firm Registration");
            app.WaitForElement("button[title='Accept and Create new Firm']");
            await Click(app, "Accept and Create new Firm");
            await Click(app, "Ok");
            app.WaitForAssertion(() => Assert.Contains("Firm Sunrise Electric was successfully created.", app.Markup));

            app = await Reopen();
            Assert.Contains("Sunrise Electric", app.FindAll(".firm-col").Select(f => f.TextContent.Trim()));
            lock (Store)
            {
                var firm = Store.Firms.Single(f => f.Name == "Sunrise Electric");
                // The license number entered with the registration request is copied onto the new
                // firm's attributes.
                Assert.Equal("LIC-7730", firm.Attributes.Single(a => a.Name == "LicenseNumber").Value);
                var invitation = Store.UserActionTokens.Single(t => t.Token.Username == "riley@sunrise.test").Token;
                // The requester is invited as administrator of the new firm only.
                Assert.Equal(firm.ChannelFirmId, invitation.FirmsAsAdministrator.Single());
                // An approved request leaves the pending list.
                Assert.Empty(Store.FirmRegistrationRequests);
            }
        }

        [Fact]
        public async Task RegistrationLinkedToTheUnlinkedFirmLinksIt()
        {
            var app = OpenAsOwner();
            await Click(app, "Pending Firm Registration");
            app.WaitForElement("button[title='Accept and Link to Existing Firm']");
            await Click(app, "Accept and Link to Existing Firm");
            await app.InvokeAsync(() => app.Find(".k-window select").Change(app.FindAll(".k-window option").Single(o => o.TextContent == "Lumen Partners LLC").GetAttribute("value")));
            // The overwrite warning must already show after the firm is chosen and before Ok is
            // clicked.
            Assert.Contains("will be overwritten with 'Lumen Partners LLC'", app.Markup);
            await Click(app, "Ok");
            app.WaitForAssertion(() => Assert.Contains("Firm Lumen Partners LLC was successfully linked.", app.Markup));
            lock (Store)
            {
                // A non-null ChannelFirmId shows that the existing firm is now linked.
                Assert.NotNull(Store.Firms.Single(f => f.Name == "Lumen Partners LLC").ChannelFirmId);
                Assert.Empty(Store.FirmRegistrationRequests);
            }
        }

        [Fact]
        public async Task ApprovingUnderAnExistingFirmsNameIsRefusedOnTheCard()
        {
            var app = OpenAsOwner();
            await Click(app, "Pending Firm Registration");
            app.WaitForElement("button[title='Accept and Create new Firm']");
            await Click(app, "Accept and Create new Firm");
            // The name differs from the existing firm only in letter case, so the check must
            // ignore case.
            app.Find(".k-window input").Input("lumen partners llc");
            await Click(app, "Ok");
            app.WaitForAssertion(() => Assert.Contains("A firm 'lumen partners llc' already exists. Please enter a different name or link firm.", app.Markup));
            lock (Store)
            {
                // The refused request is still pending.
                Assert.Single(Store.FirmRegistrationRequests);
            }
        }
    }
}
