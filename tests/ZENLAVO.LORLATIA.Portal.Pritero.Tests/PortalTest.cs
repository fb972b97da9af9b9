using System.Net;
using System.Reflection;
using Bunit;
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
