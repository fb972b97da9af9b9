/*
 * Tests the site administrator's configuration pages, which edit the channel's draft workspace in
 * the Store. Each test signs in at the admin login, navigates to a page address built from the
 * page name, ChannelId, the Application id and an optional item id, and waits for text the loaded
 * page shows. Saves are checked in Store.ChannelDrafts, and publishing is checked through the
 * channel's ActiveVersion. The longest test then signs in as the builder and the owner on the same
 * App to see a published input asked and computed in the wizard and the summary.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The site administrator's opportunity, incentive and application configuration: saved into the channel's
    /// workspace and published with it.
    /// </summary>
    public class OpportunityConfigurationTests : PortalTest
    {
        /// <summary>
        /// The application id used in every admin page address.
        /// </summary>
        private const string Application = "64a1f0c2b3d4e5f6000b0001";

        /// <summary>
        /// item is either empty or "/" plus an id, and is appended directly after the application
        /// id.
        /// </summary>
        private IRenderedComponent<App> OpenAsAdmin(string page, string item, string loaded)
        {
            var app = Open("admin/login");
            SignIn(app, "admin@demo.test");
            Navigation.NavigateTo($"admin/{page}/{ChannelId}/{Application}{item}");
            app.WaitForAssertion(() => Assert.Contains(loaded, app.Markup));
            return app;
        }

        /// <summary>
        /// Waits until the address leaves the login page, compared case-insensitively because both
        /// /login and /Login routes occur.
        /// </summary>
        private void SignIn(IRenderedComponent<App> app, string email)
        {
            app.WaitForElement("#email").Change(email);
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.DoesNotContain("/login", CurrentUri, StringComparison.OrdinalIgnoreCase));
        }

        // Each action finds its element again until the page has settled; as in a browser, a disabled button can't be clicked.
        private static void Act(IRenderedComponent<App> app, Action action) => app.WaitForAssertion(action);

        /// <summary>
        /// Clicks the last enabled button in document order with matching trimmed text; Last throws
        /// when none matches, which inside Act makes WaitForAssertion retry.
        /// </summary>
        private static void Click(IElement scope, string text)
        {
            scope.QuerySelectorAll("button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click();
        }

        /// <summary>
        /// Switches to the tab, opens Add Input, names the input and saves in the last open window.
        /// The stored name drops spaces: "Lumen Output" becomes LumenOutput.
        /// </summary>
        private static void AddInput(IRenderedComponent<App> app, string tab, string name)
        {
            Act(app, () => Click(app.Find(".k-tabstrip-items"), tab));
            Act(app, () => Click(app.Find(".k-tabstrip"), "Add Input"));
            app.WaitForElement("#NewApplicationInputName").Change(name);
            Click(app.FindAll(".k-window").Last(), "Save");
        }

        [Fact]
        public void InputsAndOutputMappingPublishedAreAskedAndComputedInTheWizardsMeasureStep()
        {
            var app = OpenAsAdmin("incentiveConfiguration", "/64a1f0c2b3d4e5f6000b0202", "Occupancy sensors");
            AddInput(app, "Additional Incentive Inputs", "Lumen Output");
            app.WaitForAssertion(() => Assert.Contains("Saved", app.Markup));
            Navigation.NavigateTo($"admin/opportunityConfiguration/{ChannelId}/{Application}/64a1f0c2b3d4e5f6000b0102");
            app.WaitForAssertion(() => Assert.Contains("Project Opportunity Inputs", app.Find(".k-tabstrip-items").TextContent));
            AddInput(app, "Project Opportunity Inputs", "Bonus Watts");
            app.WaitForAssertion(() => Assert.Contains("Bonus Watts", app.Find(".k-grid").TextContent));
            Click(app.Find(".k-tabstrip-items"), "Incentive Details");
            // The mapping multiplies Quantity by BonusWatts; with 4 sensors at 12 watts each it
            // should give 4 × 12 = 48.
            app.Find("button[title='Edit Incentive To Opportunity Output Mapping']").Click();
            app.WaitForElement("#mappingvalue").Change("[Quantity] * [BonusWatts]");
            Click(app.Find(".k-window"), "Done");
            Click(app.Find(".k-splitter"), "Save");
            // The ?? new() keeps the assertion retryable while the draft does not exist yet.
            app.WaitForAssertion(() => Assert.Contains(Store.ChannelDrafts.GetValueOrDefault(ChannelId)?.Applications[0].ProjectOpportunities[1].ProjectOpportunityInputs ?? new(), i => i.Name == "BonusWatts"));
            Click(app.Find(".k-card"), "Publish");
            // The first Publish, on the card, opens a confirmation window whose own Publish button
            // completes it; the channel's ActiveVersion then becomes 2.
            Click(app.WaitForElement(".k-window"), "Publish");
            app.WaitForAssertion(() => Assert.Equal(2, Store.Channel(ChannelId).Style.ActiveVersion));

            // The builder adds a lighting controls measure to a new project: 4 sensors, 12 bonus watts each.
            Navigation.NavigateTo("demo/login");
            SignIn(app, "builder@demo.test");
            Navigation.NavigateTo("demo/projectbuilderv2");
            WalkToMeasures(app);
            Act(app, () => Click(app.Find(".k-wizard-content"), "Add Measure"));
            // "1" selects the second opportunity, lighting controls.
            Act(app, () => app.Find(".k-window select").Change("1"));
            // Fills the count and the existing watts, blurring each input so the wizard takes in
            // the value.
            foreach (var (value, index) in new[] { ("4", 0), ("300", 1) })
            {
                Act(app, () => app.FindAll(".k-window .k-wizard-content input")[index].Change(value));
                Act(app, () => app.FindAll(".k-window .k-wizard-content input")[index].Blur());
            }
            Act(app, () => Click(app.Find(".k-window"), "Next"));
            Act(app, () => Click(app.Find(".k-window"), "Select Model"));
            Act(app, () => app.FindAll(".k-card").Single(c => c.TextContent.Contains("DLC-20001")).QuerySelectorAll("button").Last().Click());
            Act(app, () => Click(app.Find(".k-window"), "Next"));
            // The published incentive input appears in the measure dialog's next step.
            app.WaitForAssertion(() => Assert.Contains("Lumen Output", app.Find(".k-window").TextContent));
            foreach (var (input, value) in new[] { ("Lumen Output", "3000"), ("Bonus Watts", "12") })
            {
                Act(app, () => app.FindAll(".k-window .row").Single(r => r.TextContent.Contains(input)).QuerySelector("input").Change(value));
            }
            Act(app, () => Click(app.Find(".k-window"), "Save"));

            // The processed output is 4 × 12 = 48, the result of the mapping saved above.
            app.WaitForAssertion(() => Assert.Equal(48m, Store.Submittals.Last().Submittal.Measures.Single().OpportunityOutputs.Single().ProcessedIncentiveValue));
            // The firm's owner sees the amount in the project summary.
            Navigation.NavigateTo("demo/logout");
            SignIn(app, "owner@demo.test");
            Navigation.NavigateTo("demo/projectsummary/" + Store.Submittals.Last().Submittal.Id);
            // The owner's project summary shows the same value with its unit.
            app.WaitForAssertion(() => Assert.Contains("48 kWh", app.Markup));
        }

        [Fact]
        public void RepeatedOpportunityInputNameIsRefused()
        {
            var app = OpenAsAdmin("opportunityConfiguration", "/64a1f0c2b3d4e5f6000b0101", "LED troffer retrofit");
            AddInput(app, "Project Opportunity Inputs", "spec sheet");
            // "spec sheet" already exists on that opportunity, so the dialog shows the refusal.
            app.WaitForAssertion(() => Assert.Contains("An input named 'spec sheet' already exists.", app.Find(".k-window").TextContent));
        }

        [Fact]
        public void IncentiveAdditionalInputIsSaved()
        {
            var app = OpenAsAdmin("incentiveConfiguration", "/64a1f0c2b3d4e5f6000b0201", "LED troffer retrofit");
            AddInput(app, "Additional Incentive Inputs", "Lumen Output");
            // Allows up to ten seconds here in place of the default timeout.
            app.WaitForAssertion(() => Assert.Contains("Saved", app.Markup), TimeSpan.FromSeconds(10));
            // Read without a null guard: the Saved message is awaited first, once the draft is
            // there.
            var incentive = Store.ChannelDrafts[ChannelId].Applications[0].ProjectOpportunities[0].Incentives[0];
            Assert.Equal("LumenOutput", incentive.AdditionalIncentiveInputs.Single().Name);
        }

        [Fact]
        public void ApplicationSettingIsSavedAndReadBack()
        {
            var app = OpenAsAdmin("applicationConfiguration", "", "Account Validation Enabled");
            Assert.True(app.Find("#accountvalidation").HasAttribute("checked"));
            app.Find("#accountvalidation").Change(false);
            // The Save button is looked up within the heading's parent element.
            Click(app.Find("h2").ParentElement, "Save");
            app.WaitForAssertion(() => Assert.Contains("Saved", app.Markup));

            // Navigating away and back makes the page load the setting again from the backend.
            Navigation.NavigateTo("admin/channels");
            Navigation.NavigateTo($"admin/applicationConfiguration/{ChannelId}/{Application}");
            app.WaitForAssertion(() => Assert.False(app.Find("#accountvalidation").HasAttribute("checked")));
        }
    }
}
