using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;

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

            // The policies follow the menu of UserLayoutBase: the resource is the page's
            // AuthorizationResourceContext (the channel and the selected firm).
            services.AddAuthorizationCore(options =>
            {
                options.AddPolicy("IsSiteAdministrator", policy => policy.RequireAssertion(context => ChannelAuthorization.IsSiteAdministrator(context.User)));
                options.AddPolicy("CanBuildProject", policy => policy.RequireAssertion(context => ChannelAuthorization.IsGuest(context.User) || HasChannelRole(context, ChannelUserRoleType.Builder, ChannelUserRoleType.Owner)));
                options.AddPolicy("IsFirmMember", policy => policy.RequireAssertion(context => context.Resource is AuthorizationResourceContext resource && ChannelAuthorization.IsFirmMember(context.User, resource.ChannelId, resource.FirmId)));
                options.AddPolicy("CanManageSubmittals", policy => policy.RequireAssertion(context => HasChannelRole(context, ChannelUserRoleType.Checker, ChannelUserRoleType.Owner)));
                options.AddPolicy("CanManageBatches", policy => policy.RequireAssertion(context => HasChannelRole(context, ChannelUserRoleType.Monitor, ChannelUserRoleType.Owner)));
                options.AddPolicy("CanManageChannel", policy => policy.RequireAssertion(context => HasChannelRole(context, ChannelUserRoleType.Owner)));
            });
        }

        private static bool HasChannelRole(AuthorizationHandlerContext context, params ChannelUserRoleType[] roles)
        {
            return context.Resource is AuthorizationResourceContext resource
                && ChannelAuthorization.IsChannelMemberWithRole(context.User, resource.ChannelId, roles.Select(x => x.ToString()).ToList());
        }
    }
}
