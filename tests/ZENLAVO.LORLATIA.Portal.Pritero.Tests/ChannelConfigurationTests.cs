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
        private IRenderedComponent<App> _app;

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
            var app = SignIn("admin@demo.test", "admin/login", "admin/channelConfiguration/" + ChannelId);
            app.WaitForElement("#LoginPagePrimaryTitle");
            return app;
        }

        private static void Act(IRenderedComponent<App> app, Action action)
        {
            app.WaitForAssertion(action);
        }

        private static void Click(IElement scope, string text)
        {
            scope.QuerySelectorAll("button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click();
        }

        [Fact]
        public void PublishedLoginTextWorkflowStepAndFormInputReachTheSignInPageAndTheWizard()
        {
            var app = OpenConfiguration();
            Act(app, () => app.Find("#LoginPagePrimaryTitle").Change("Welcome to the Demo Channel"));
            Act(app, () => app.FindAll("table.workflow-steps tr").Single(r => r.TextContent.Contains("Project Details")).QuerySelector("button").Click());
            Act(app, () => app.Find(".k-window input").Change("Installation Details"));
            Act(app, () => app.FindAll(".k-window tr").First(r => r.QuerySelector("td[title=Installer]") != null).QuerySelector("button").Click());
            Act(app, () => app.FindAll(".k-window .row").Last(r => r.QuerySelector(".col-2")?.TextContent == "Description").QuerySelector("input").Change("Installer company"));
            Act(app, () => Click(app.FindAll(".k-window").Last(), "Save"));
            Act(app, () => Click(app.Find(".k-window"), "Save"));
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-window")));
            Act(app, () => app.Find("#publish-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("The channel is published.", app.Find(".alert-success").TextContent));
            Assert.Contains("Published version 2", app.Find(".channel-version").TextContent);

            Browser.LocalStorage.Clear();
            Navigation.NavigateTo("demo/login");
            app.WaitForAssertion(() => Assert.Equal("Welcome to the Demo Channel", app.Find("#primary-login-form h2").TextContent));
            app = SignIn("builder@demo.test", "demo/login", "demo/projectbuilderv2");
            app.WaitForAssertion(() => Assert.Contains("Installation Details", app.Markup));
            var step = Store.Channel(ChannelId).Workspace.ProjectWorkflow.Processes[0].ProcessSteps.OfType<FormStepDto>().Single();
            Assert.Equal("Installer company", step.Form.Components.OfType<InputFormComponentDto>().Single(i => i.Name == "Installer").Description);
        }

        [Fact]
        public void ValidationErrorIsShownAndPublishingIsRefused()
        {
            var app = OpenConfiguration();
            Act(app, () => app.Find("#ChannelAlias").Change(""));
            Act(app, () => app.Find("#validate-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("Error: The channel alias is required.", app.Find(".validation-messages").TextContent));

            Act(app, () => app.Find("#publish-channel").Click());
            app.WaitForAssertion(() => Assert.Contains("The channel was not published", app.Find(".alert-danger").TextContent));
            Assert.Equal(1, Store.Channel(ChannelId).Style.ActiveVersion);
            Assert.Equal("demo", Store.Channel(ChannelId).Style.ChannelAlias);
        }
    }
}
