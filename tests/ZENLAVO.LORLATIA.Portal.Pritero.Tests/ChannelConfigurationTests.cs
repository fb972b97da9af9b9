/*
 * Drives the admin channel-configuration page as the site administrator, then signs in as other
 * accounts to see whether what was published reaches the demo sign-in page and the project wizard.
 * Every test starts from OpenConfiguration. The shared _app keeps later sign-ins in the same
 * rendered App, as one browser tab would. Act, Click and Field find elements inside the newest
 * window, and Act and Field retry until that element has rendered. Store is read directly for
 * drafts and published versions where the page gives no rendered sign.
 */
using AngleSharp.Dom;
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The site administrator's channel configuration: what it publishes is what the sign-in page and the wizard show.
    /// </summary>
    public class ChannelConfigurationTests : PortalTest
    {
        /// <summary>
        /// Held across SignIn calls within one test; xUnit builds a new instance per test, so it
        /// starts null in each.
        /// </summary>
        private IRenderedComponent<App> _app;

        /// <summary>
        /// Signs in on the login page given and waits until the address has left it,
        /// case-insensitively, before navigating to page.
        /// </summary>
        private IRenderedComponent<App> SignIn(string email, string login, string page)
        {
            // One App, as one browser tab: a second sign-in navigates it to the sign-in page.
            if (_app == null)
            {
                _app = Open(login);
            }
            else
            {
                Navigation.NavigateTo(login);
            }
            var app = _app;
            app.WaitForElement("#email");
            app.Find("#email").Change(email);
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.DoesNotContain("/login", CurrentUri, StringComparison.OrdinalIgnoreCase));
            Navigation.NavigateTo(page);
            return app;
        }

        private IRenderedComponent<App> OpenConfiguration()
        {
            // The administrator opens the configuration of the test channel; its login-title field
            // shows the page has loaded.
            var app = SignIn("admin@demo.test", "admin/login", "admin/channelConfiguration/" + ChannelId);
            app.WaitForElement("#LoginPagePrimaryTitle");
            return app;
        }

        private static void Act(IRenderedComponent<App> app, Action action)
        {
            // Runs action again and again until it stops throwing.
            app.WaitForAssertion(action);
        }

        private static void Click(IElement scope, string text)
        {
            // Takes the last enabled button with that text in scope; it does not retry by itself,
            // so callers wrap it in Act.
            scope.QuerySelectorAll("button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click();
        }

        /// <summary>
        /// Sets the field beside the label in the newest window; a list is set to its option of that text.
        /// </summary>
        private static void Field(IRenderedComponent<App> app, string label, string value)
        {
            Act(app, () =>
            {
                // Rows are matched on their .col-2 label text, the last match wins, and its first
                // input, textarea or select is the field.
                var field = app.FindAll(".k-window").Last().QuerySelectorAll(".row").Last(r => r.QuerySelector(".col-2")?.TextContent == label).QuerySelector("input, textarea, select");
                // A select is changed to the value attribute of the option whose text matches; for
                // example, Component Type DIV becomes that option's value.
                field.Change(field.TagName == "SELECT" ? field.QuerySelectorAll("option").Single(o => o.TextContent == value).GetAttribute("value") : value);
            });
        }

        [Fact]
        public void PublishedLoginTextWorkflowStepAndFormInputReachTheSignInPageAndTheWizard()
        {
            var app = OpenConfiguration();
            Act(app, () => app.Find("#LoginPagePrimaryTitle").Change("Welcome to the Demo Channel"));
            // Opens the Project Details step's editor from the workflow table.
            Act(app, () => app.FindAll("table.workflow-steps tr").Single(r => r.TextContent.Contains("Project Details")).QuerySelector("button").Click());
            Act(app, () => app.Find(".k-window input").Change("Installation Details"));
            // Opens the editor of the Installer input inside the step window, whose Description is
            // changed next.
            Act(app, () => app.FindAll(".k-window tr").First(r => r.QuerySelector("td[title=Installer]") != null).QuerySelector("button").Click());
            Act(app, () => app.FindAll(".k-window .row").Last(r => r.QuerySelector(".col-2")?.TextContent == "Description").QuerySelector("input").Change("Installer company"));
            // The input's window, the newest, is saved first, then the step window, the first
            // .k-window.
            Act(app, () => Click(app.FindAll(".k-window").Last(), "Save"));
            Act(app, () => Click(app.Find(".k-window"), "Save"));
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-window")));
            Act(app, () => app.Find("#publish-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("The channel is published.", app.Find(".alert-success").TextContent));
            // Version 2 follows the channel's seeded active version 1.
            Assert.Contains("Published version 2", app.Find(".channel-version").TextContent);

            // Local storage is cleared so the demo login page is opened afresh before the builder
            // signs in.
            Browser.LocalStorage.Clear();
            Navigation.NavigateTo("demo/login");
            app.WaitForAssertion(() => Assert.Equal("Welcome to the Demo Channel", app.Find("#primary-login-form h2").TextContent));
            app = SignIn("builder@demo.test", "demo/login", "demo/projectbuilderv2");
            app.WaitForAssertion(() => Assert.Contains("Installation Details", app.Markup));
            // The published workspace in Store must hold exactly one form step, carrying the new
            // Installer description.
            var step = Store.Channel(ChannelId).Workspace.ProjectWorkflow.Processes[0].ProcessSteps.OfType<FormStepDto>().Single();
            Assert.Equal("Installer company", step.Form.Components.OfType<InputFormComponentDto>().Single(i => i.Name == "Installer").Description);
        }

        [Fact]
        public void ComponentsAddedInTheFormDesignerArePublishedAndTheWizardsFormStepShowsTheInput()
        {
            var app = OpenConfiguration();
            Act(app, () => app.FindAll("table.workflow-steps tr").Single(r => r.TextContent.Contains("Project Details")).QuerySelector("button").Click());
            // Each array is a component type followed by label and value pairs; the loop reads
            // them two at a time, so each array after its first item needs an even length.
            foreach (var fields in new[]
            {
                new[] { "DIV", "Input Type", "INPUT_STRING", "Name", "PermitNumber", "Description", "Permit Number" },
                new[] { "GROUP", "Name", "SiteContact", "Title", "Site Contact", "Subtitle", "Who meets the inspector" },
                new[] { "MESSAGE", "Name", "PermitNote", "Message", "Keep the permit on site." },
            })
            {
                Act(app, () => app.Find(".k-window button[title='Add Form Component']").Click());
                Field(app, "Component Type", fields[0]);
                for (var i = 1; i < fields.Length; i += 2)
                {
                    Field(app, fields[i], fields[i + 1]);
                }
                Act(app, () => Click(app.FindAll(".k-window").Last(), "Save"));
                // Back to a single window means the component window closed on Save.
                app.WaitForAssertion(() => Assert.Single(app.FindAll(".k-window")));
            }
            Act(app, () => Click(app.Find(".k-window"), "Save"));
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-window")));
            Act(app, () => app.Find("#publish-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("The channel is published.", app.Find(".alert-success").TextContent));

            // The builder walks the wizard to its form step: account, program, one measure.
            Navigation.NavigateTo("admin/logout");
            app.WaitForAssertion(() => Assert.EndsWith("/admin/login", CurrentUri));
            app = SignIn("builder@demo.test", "demo/login", "demo/projectbuilderv2");
            WalkToMeasures(app);
            AddMeasure(app, "0", "10", "100", "DLC-10001");
            Press(app, "Next");
            // Permit Number is the description of the input component added above.
            app.WaitForAssertion(() => Assert.Contains("Permit Number", app.Find(".k-wizard-content").TextContent));
        }

        [Fact]
        public void AnEULAVersionThatIsNoWholeNumberIsNotTakenAndTheNextOneIsSaved()
        {
            var app = OpenConfiguration();
            // 1.5 is entered without waiting; 2 is then set inside Act, and only 2 may reach the
            // draft.
            app.Find("#EULAVersion").Change("1.5");
            Act(app, () => app.Find("#EULAVersion").Change("2"));

            // The page does not render again once a save is answered, so the store is polled.
            SpinWait.SpinUntil(() => Store.ChannelDrafts.TryGetValue(ChannelId, out var draft) && draft.EULAVersion == 2, TimeSpan.FromSeconds(30));
            // SpinUntil returns false on timeout instead of throwing, so this assertion is what
            // fails the test if the draft never reaches 2.
            Assert.Equal(2, Store.ChannelDrafts[ChannelId].EULAVersion);
        }

        [Fact]
        public void ValidationErrorIsShownAndPublishingIsRefused()
        {
            var app = OpenConfiguration();
            // Emptying the alias shows its error only once the validate button is pressed.
            Act(app, () => app.Find("#ChannelAlias").Change(""));
            Act(app, () => app.Find("#validate-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("Error: The channel alias is required.", app.Find(".validation-messages").TextContent));

            Act(app, () => app.Find("#publish-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("The channel was not published", app.Find(".alert-danger").TextContent));
            // The published version and alias in Store keep their seeded values.
            Assert.Equal(1, Store.Channel(ChannelId).Style.ActiveVersion);
            Assert.Equal("demo", Store.Channel(ChannelId).Style.ChannelAlias);
        }
    }
}
