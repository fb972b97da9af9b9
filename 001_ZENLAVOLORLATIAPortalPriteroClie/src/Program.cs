using System;
using System.Net.Http;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client
{
    public class Program
    {
        public static async Task Main(string[] args)
        {
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            builder.RootComponents.Add<App>("#app");
            builder.RootComponents.Add<HeadOutlet>("head::after");

            ConfigureServices(builder.Services, builder.HostEnvironment.BaseAddress);

            await builder.Build().RunAsync();
        }

        /// <summary>
        /// Every service the client needs. Tests call this too, then replace the HttpClient.
        /// </summary>
        public static void ConfigureServices(IServiceCollection services, string baseAddress)
        {
            // One client per scope, shared by AuthService (which sets its bearer header) and
            // ApiClientService (which takes its BaseAddress + "api/").
            services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(baseAddress) });
            services.AddBlazoredLocalStorage();

            // Code casts the injected AuthenticationStateProvider to CustomAuthStateProvider.
            services.AddScoped<CustomAuthStateProvider>();
            services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<CustomAuthStateProvider>());
            services.AddScoped<IAuthService, AuthService>();
            // Scoped, not transient: layouts set ChannelContextId on the instance the pages use.
            services.AddScoped<ApiClientService>();

            // For now each policy only needs a signed-in user; a later task makes them decide by Shared.Authorization.ChannelAuthorization.
            services.AddAuthorizationCore(options =>
            {
                options.AddPolicy("IsSiteAdministrator", policy => policy.RequireAuthenticatedUser());
                options.AddPolicy("CanBuildProject", policy => policy.RequireAuthenticatedUser());
                options.AddPolicy("IsFirmMember", policy => policy.RequireAuthenticatedUser());
                options.AddPolicy("CanManageSubmittals", policy => policy.RequireAuthenticatedUser());
                options.AddPolicy("CanManageBatches", policy => policy.RequireAuthenticatedUser());
                options.AddPolicy("CanManageChannel", policy => policy.RequireAuthenticatedUser());
            });
        }
    }
}
