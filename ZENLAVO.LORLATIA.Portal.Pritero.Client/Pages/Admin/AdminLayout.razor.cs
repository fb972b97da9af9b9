/*
 * Lays out the admin area by building its render tree by hand: a Telerik root wraps a stylesheet
 * link, a header with the logo, two Telerik menus and then the routed page body. On first
 * initialisation the component reads the authentication state and sends anonymous users to the
 * admin login page. It then stores the user's name in Email and fills both menu collections. Email
 * must be set before the user menu is generated, because that menu's caption comes from it.
 */
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin;

[Layout(typeof(TelerikLayout))]
public class AdminLayout : LayoutComponentBase
{
    [Inject]
    private IJSRuntime JsInterop { get; set; } = default!;
    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    public string? Email { get; set; }
    public ObservableCollection<MenuModel> UserData { get; set; } = new ObservableCollection<MenuModel>();
    public ObservableCollection<MenuModel> MenuData { get; set; } = new ObservableCollection<MenuModel>();

    /// <summary>
    /// Renders only a TelerikRootComponent and passes BuildPageContent in as its child content, so
    /// the Telerik menus below sit under that root.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikRootComponent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers are fixed constants so Blazor can match frames between renders. AddMenu
    /// uses two consecutive numbers, 8 and 9 for MenuData and 13 and 14 for UserData, which is why
    /// the literals resume at 10 and 15.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(2, "<link href=\"css/Dallevan_v2.css\" rel=\"stylesheet\">\r\n  ");

        builder.OpenElement(3, "header");
        builder.AddMarkupContent(4, "<div style='vertical-align: bottom;  padding: 0px 20px 0px 0px; display: inline-block; width: 100%;'><div style='vertical-align: bottom; display:inline-block;'><img style='width:200px; padding: 20px 20px 10px 20px;' alt='Dallevan' class='link' src='assets/images/logo.svg'></div></div>\r\n    ");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row");
        builder.AddAttribute(7, "style", "padding: 6px 12px;");
        AddMenu(builder, 8, MenuData);
        builder.AddMarkupContent(10, "\r\n      ");

        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "style", "margin-left: auto; margin-right: 10px;");
        // The user menu sits in a span whose left margin is auto, placing it apart from the
        // navigation menu in the same row.
        AddMenu(builder, 13, UserData);
        builder.CloseElement();

        // These close the row div and then the header; the span was closed just above.
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(15, "\r\n  ");

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "page");
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "container");
        // Body is the routed page that this layout wraps.
        builder.AddContent(20, Body);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence for the component and sequence + 1 for its Data attribute, so callers must
    /// leave both numbers free.
    /// </summary>
    private static void AddMenu(RenderTreeBuilder builder, int sequence, ObservableCollection<MenuModel> data)
    {
        builder.OpenComponent<TelerikMenu<MenuModel>>(sequence);
        builder.AddAttribute(sequence + 1, "Data", data);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The cast throws InvalidCastException if the registered provider is not a
        // CustomAuthStateProvider.
        var authState = await ((CustomAuthStateProvider)AuthenticationStateProvider).GetAuthenticationStateAsync();
        if (!authState.User.Identity!.IsAuthenticated)
        {
            // Passing true forces a full browser load of the login page rather than client-side
            // routing.
            NavigationManager.NavigateTo("admin/Login", true);
        }

        Email = authState.User.Identity.Name;
        
        GenerateMenuData();
        GenerateUserData();

        StateHasChanged();
    }

    private void GenerateMenuData()
    {
        // Builds one top-level "Channels" entry with an empty Url that serves as the parent of two
        // child links.
        var menuItem = new MenuModel
        {
            Text = "Channels",
            Url = "",
            Icon = "gears",
            Items = new()
            {
                new MenuModel
                {
                    Text = "Channels",
                    Url = "admin/channels",
                    Icon = "track-changes"
                },
                new MenuModel
                {
                    Text = "Site Settings",
                    Url = "admin/siteSettings",
                    Icon = "gear"
                }
            }

        };
        MenuData.Add(menuItem);
    }

    private void GenerateUserData()
    {

        // If Email is null, the top-level caption falls back to an empty string.
        var userItem = new MenuModel
        {
            Text = Email ?? "",
            Url = "",
            Items = new()
            {
                new MenuModel
                {
                    Text = "Log Out",
                    Url = "admin/logout",
                }
            }
        };
        UserData.Add(userItem);
    }

    /// <summary>
    /// TelerikMenu binds items through its default field names: Text, Url, Icon and Items, with
    /// Items holding nested children.
    /// </summary>
    public class MenuModel
    {
        public string Text { get; set; } = default!;
        public string Url { get; set; } = default!;
        public string? Icon { set; get; } = default!;
        public List<MenuModel>? Items { get; set; } = default!;
    }
}
