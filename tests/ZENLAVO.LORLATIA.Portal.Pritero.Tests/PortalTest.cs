using System.Net;
using System.Reflection;
using Bunit;
using Xunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using PortalApi;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// Each test gets its own stand-in backend (a fresh copy of the seed) on a loopback port, and a
    /// bunit context with the services the client's Program registers, pointed at that backend.
    /// </summary>
    public abstract class PortalTest : BunitContext
    {
        public const string Password = "Demo-2026!";
        public const string ChannelId = "64a1f0c2b3d4e5f601234567";

        protected WebApplicationFactory<global::Program> Backend { get; }
        protected FakeBrowser Browser { get; } = new FakeBrowser();
        protected string BaseAddress { get; }

        protected PortalTest()
        {
            // Several backends answer at once while the suite runs; the pages get time to load.
            DefaultWaitTimeout = TimeSpan.FromSeconds(30);
            // Kestrel on a free loopback port, named in the settings: the program's own Run() may
            // start the server before the factory could change its addresses.
            Backend = new WebApplicationFactory<global::Program>().WithWebHostBuilder(host => host.UseSetting("urls", "http://127.0.0.1:0"));
            Backend.UseKestrel();
            Backend.StartServer();
            BaseAddress = Backend.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/') + "/";

            // A fresh browser: the signed-in layout's static state starts empty, as on a page load.
            UserLayoutBase.UserRoles = new List<string>();
            UserLayoutBase.ChannelAlias = string.Empty;
            foreach (var name in new[] { "WorkflowEnabled", "UserSignedEULA" })
            {
                typeof(UserLayoutBase).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            }

            // bunit's placeholders for authorization give way to what the program registers.
            foreach (var placeholder in Services.Where(d => d.ImplementationType?.Name.StartsWith("Placeholder") == true).ToList())
            {
                Services.Remove(placeholder);
            }
            ZENLAVO.LORLATIA.Portal.Pritero.Client.Program.ConfigureServices(Services, BaseAddress);
            // As in a browser: the refresh-token cookie goes with each request to the backend.
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer() };
            Services.AddScoped(sp => new HttpClient(handler, false) { BaseAddress = new Uri(BaseAddress) });
            Services.AddSingleton<IJSRuntime>(Browser);
        }

        protected Store Store => Backend.Services.GetRequiredService<Store>();

        /// <summary>
        /// Renders the client's App at the given address, as the browser would on opening it.
        /// </summary>
        protected IRenderedComponent<App> Open(string relativeUri)
        {
            Navigation.NavigateTo(relativeUri);
            return Render<App>();
        }

        protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

        // Each wizard action finds its element again until the page has settled: the wizard re-renders as answers
        // arrive. As in a browser, a disabled button can't be clicked.
        protected static void Press(IRenderedComponent<App> app, string text, string scope = "") =>
            app.WaitForAssertion(() => app.FindAll(scope + " button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click());

        protected static void Set(IRenderedComponent<App> app, string css, object value) => app.WaitForAssertion(() => app.Find(css).Change(value));

        protected static void Type(IRenderedComponent<App> app, string css, string value, int index) => app.WaitForAssertion(() =>
        {
            app.FindAll(css)[index].Change(value);
            app.FindAll(css)[index].Blur();
        });

        /// <summary>
        /// Walks a signed-in builder's new project in the wizard to its measure step: account 3100457805, a Retrofit
        /// for an Office of 8,000 sq ft.
        /// </summary>
        protected static void WalkToMeasures(IRenderedComponent<App> app)
        {
            Set(app, ".k-wizard-content select", "0");
            Set(app, ".k-wizard-content input.k-input-inner", "3100457805");
            Press(app, "Validate");
            app.WaitForAssertion(() => Assert.Contains("Project type", app.Find(".k-wizard-content").TextContent));
            Set(app, ".k-wizard-content select", "0");
            FormCardReads();
            Press(app, "Search Programs");
            app.WaitForAssertion(() => Assert.Contains("Building Type", app.Find(".k-wizard-content").TextContent));
            Set(app, ".k-wizard-content select", "0");
            Set(app, ".k-wizard-content input", "8000");
            Press(app, "Next");
            app.WaitForAssertion(() => Assert.Equal("Measures", app.Find(".k-step-current .k-step-label").TextContent));
        }

        /// <summary>
        /// A form card takes in a changed value half a second later.
        /// </summary>
        protected static void FormCardReads() => Thread.Sleep(600);

        /// <summary>
        /// Adds a measure of the opportunity (its place in the list), answers its two numbers and picks the product.
        /// </summary>
        protected static void AddMeasure(IRenderedComponent<App> app, string opportunity, string count, string watts, string product)
        {
            Press(app, "Add Measure");
            Set(app, ".k-window select", opportunity);
            Numbers(app, count, watts);
            Press(app, "Select Model", ".k-window");
            app.WaitForAssertion(() => app.FindAll(".k-card").Single(c => c.TextContent.Contains(product)).QuerySelectorAll("button").Last().Click());
            Press(app, "Save", ".k-window");
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-window")));
        }

        protected static void Numbers(IRenderedComponent<App> app, string count, string watts)
        {
            app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".k-window .k-wizard-content input").Count));
            Type(app, ".k-window .k-wizard-content input", count, 0);
            Type(app, ".k-window .k-wizard-content input", watts, 1);
            Press(app, "Next", ".k-window");
        }

        protected string CurrentUri => Navigation.Uri;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Backend.Dispose();
            }
        }
    }
}
