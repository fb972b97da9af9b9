/*
 * Builds the signed-in page frame: a header and channel styling, a top menu bar with the user menu
 * and a menu drawer, the routed page body inside cascading values, a footer, and a modal window
 * for switching the active firm or channel. What appears depends on state flags kept in
 * UserLayoutBase, checked in this order: whether the channel has loaded, whether a firm is
 * selected or the user is a guest, and whether the user has loaded. Two media queries write
 * IsSmall and IsLarge, which later choose the menu label and the window width. Event handlers
 * change base-class fields, and Blazor then renders again with the new values. Users who are not
 * authorized get only the trailing style block.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  /// <summary>
  /// Pages using this layout are rendered inside it as Body, and this layout's whole output is
  /// itself placed inside TelerikLayout's Body, so both frames apply.
  /// </summary>
  [Layout(typeof(Shared.TelerikLayout))]
  public class UserLayout : UserLayoutBase
  {
    /// <summary>
    /// In every builder call the first argument is a sequence number that the renderer uses to
    /// match frames between renders. Each call site keeps its own fixed number, so the numbers must
    /// stay unique and unchanged when markup is edited, or diffing will mismatch elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
      #pragma warning disable 219, 612, 618
      // AuthorizeView passes the current AuthenticationState as context into the Authorized
      // fragment. The drawer header reads the user's identity name from that context. The
      // NotAuthorized fragment further down is empty.
      __builder.OpenComponent<AuthorizeView>(0);
      __builder.AddAttribute(1, "Authorized", (Microsoft.AspNetCore.Components.RenderFragment<AuthenticationState>)((context) => (__builder2) => {
        // OnChange reports whether the query matches, so IsSmall is true at a viewport width of
        // 360px or less. For example, at 320px IsSmall becomes true, and the menu bar then drops
        // the user name and firm label and shows only the menu icon.
        __builder2.OpenComponent<TelerikMediaQuery>(2);
        __builder2.AddAttribute(3, "Media", "(max-width: 360px)");
        __builder2.AddAttribute(4, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, (changed) => { IsSmall = changed; }));
        __builder2.CloseComponent();
        __builder2.AddMarkupContent(5, "\r\n    ");
        // IsLarge is true when the viewport is 650px wide or narrower. It is used only for the
        // profile window: true gives an auto width, false gives a fixed 600px.
        __builder2.OpenComponent<TelerikMediaQuery>(6);
        __builder2.AddAttribute(7, "Media", "(max-width: 650px)");
        __builder2.AddAttribute(8, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, (changed) => { IsLarge = changed; }));
        __builder2.CloseComponent();
        // The channel state picks one of three outcomes: the full frame once loaded, a
        // not-available message when disabled or inactive, or a loading spinner otherwise. The
        // not-found message below is checked separately, so it can appear together with the
        // spinner or the disabled message.
        if (IsChannelLoaded)
        {
          // With no firm selected and a non-guest user, a reduced frame is drawn. It has no menu
          // button, no drawer, no Channel, Firm or AuthorizationResourceContext cascades and no
          // EULA check. Only the ErrorMessage cascade wraps the body.
          if (string.IsNullOrEmpty(SelectedFirm) && !IsGuest) {
            __builder2.OpenComponent<TelerikRootComponent>(9);
            __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
              __builder3.OpenElement(11, "div");
              __builder3.AddAttribute(12, "id", "l-header");
              // Casting to MarkupString inserts the channel's header HTML as raw markup instead of
              // encoded text. The styling string that follows is wrapped in a screen-only style
              // element, and a null Styling produces an empty style element.
              __builder3.AddContent(13, (Microsoft.AspNetCore.Components.MarkupString)(Channel.GlobalStyle.Header));
              __builder3.AddMarkupContent(14, "\r\n            ");
              __builder3.AddContent(15, (Microsoft.AspNetCore.Components.MarkupString)("<style type='text/css' media='screen'>" + Channel?.GlobalStyle?.Styling + "</style>"));
              __builder3.AddMarkupContent(16, "\r\n            ");
              __builder3.OpenElement(17, "div");
              __builder3.AddAttribute(18, "class", "l-page-menu-bar");
              if (!IsSmall) {
                // This assignment runs during render and rewrites the Text of the UserAccess item
                // whose Icon is "user", so the menu bound just below shows the user name as that
                // item's label. The narrow-screen branch sets the same item's Text to empty
                // instead.
                UserAccess.FirstOrDefault(x => x.Icon == "user").Text = UserName;
                __builder3.OpenElement(19, "div");
                __builder3.AddAttribute(20, "class", "row form-group");
                __builder3.AddAttribute(21, "style", "padding: 3px 20px 0 0; float: right;");
                __builder3.OpenElement(22, "span");
                __builder3.AddAttribute(23, "style", "padding: 2px 5px 0 0");
                // Guests get an empty label. Otherwise the firm name comes from the AvailableFirms
                // entry whose ChannelFirmId equals FirmID, and when nothing matches the null
                // result renders nothing.
                __builder3.AddContent(24, IsGuest ? string.Empty : AvailableFirms.FirstOrDefault(x => x.ChannelFirmId == FirmID)?.FirmName);
                __builder3.CloseElement();
                __builder3.AddMarkupContent(25, "\r\n                  ");
                __builder3.OpenElement(26, "span");
                // The menu shows UserAccess, using each MenuModel's Text as the label. A click
                // passes the clicked MenuModel to OnProfileClick in the base class.
                __builder3.OpenComponent<TelerikMenu<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(27);
                __builder3.AddAttribute(28, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(UserAccess));
                __builder3.AddAttribute(29, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(MenuModel.Text)));
                __builder3.AddAttribute(30, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>(this, (model) => OnProfileClick(model)));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
              }
              else {
                // On narrow screens the user item's label is cleared, and the firm name span is
                // left out. The menu itself is bound the same way as on wide screens.
                UserAccess.FirstOrDefault(x => x.Icon == "user").Text = string.Empty;
                __builder3.OpenElement(31, "div");
                __builder3.AddAttribute(32, "class", "row form-group");
                __builder3.AddAttribute(33, "style", "padding: 3px 20px 0 0; float: right;");
                __builder3.OpenElement(34, "span");
                __builder3.OpenComponent<TelerikMenu<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(35);
                __builder3.AddAttribute(36, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(UserAccess));
                __builder3.AddAttribute(37, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(MenuModel.Text)));
                __builder3.AddAttribute(38, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>(this, (model) => OnProfileClick(model)));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
              }
              __builder3.CloseElement();
              __builder3.CloseElement();
              __builder3.AddMarkupContent(39, "\r\n          <div id=\"main-header-spacer\"></div>\r\n          ");
              __builder3.OpenElement(40, "div");
              __builder3.AddAttribute(41, "id", "l-main");
              __builder3.AddAttribute(42, "style", MainStyle);
              // Descendants that declare a cascading parameter named "ErrorMessage" receive this
              // value. When ErrorMessage is null or empty the routed page body renders; otherwise
              // the Errors component takes its place.
              __builder3.OpenComponent<CascadingValue<System.String>>(43);
              __builder3.AddAttribute(44, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("ErrorMessage"));
              __builder3.AddAttribute(45, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(ErrorMessage));
              __builder3.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                if (string.IsNullOrEmpty(ErrorMessage)) {
                  __builder4.AddContent(47, Body);
                }
                else {
                  __builder4.OpenComponent<Errors>(48);
                  __builder4.CloseComponent();
                }
              }
              ));
              __builder3.CloseComponent();
              __builder3.CloseElement();
              __builder3.AddMarkupContent(49, "\r\n          ");
              __builder3.OpenElement(50, "div");
              __builder3.AddAttribute(51, "id", "l-footer");
              // The footer, like the header, is the channel's HTML inserted raw through
              // MarkupString.
              __builder3.AddContent(52, (Microsoft.AspNetCore.Components.MarkupString)(Channel.GlobalStyle.Footer));
              __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
          }
          else {
            // This is the full frame, used once a firm is selected or the user is a guest. The
            // menu button and drawer render at once, while the user menu and the page body wait
            // for IsUserLoaded.
            __builder2.OpenComponent<TelerikRootComponent>(53);
            __builder2.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
              __builder3.OpenElement(55, "div");
              __builder3.AddAttribute(56, "id", "l-header");
              __builder3.AddContent(57, (Microsoft.AspNetCore.Components.MarkupString)(Channel.GlobalStyle.Header));
              __builder3.AddMarkupContent(58, "\r\n            ");
              __builder3.AddContent(59, (Microsoft.AspNetCore.Components.MarkupString)("<style type='text/css' media='screen'>" + Channel?.GlobalStyle?.Styling + "</style>"));
              __builder3.AddMarkupContent(60, "\r\n            ");
              __builder3.OpenElement(61, "div");
              __builder3.AddAttribute(62, "class", "l-page-menu-bar");
              // The user menu appears only after the user has loaded. Before that the menu bar
              // holds just the drawer button.
              if (IsUserLoaded)
              {
                if (!IsSmall)
                {
                  UserAccess.FirstOrDefault(x => x.Icon == "user").Text = UserName;
                  __builder3.OpenElement(63, "div");
                  __builder3.AddAttribute(64, "class", "row form-group");
                  __builder3.AddAttribute(65, "style", "padding: 3px 20px 0 0; float: right;");
                  __builder3.OpenElement(66, "span");
                  __builder3.AddAttribute(67, "style", "padding: 2px 5px 0 0");
                  __builder3.AddContent(68, IsGuest ? string.Empty : AvailableFirms.FirstOrDefault(x => x.ChannelFirmId == FirmID)?.FirmName);
                  __builder3.CloseElement();
                  __builder3.AddMarkupContent(69, "\r\n                    ");
                  __builder3.OpenElement(70, "span");
                  __builder3.OpenComponent<TelerikMenu<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(71);
                  __builder3.AddAttribute(72, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(UserAccess));
                  __builder3.AddAttribute(73, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(MenuModel.Text)));
                  __builder3.AddAttribute(74, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>(this, OnProfileClick));
                  __builder3.CloseComponent();
                  __builder3.CloseElement();
                  __builder3.CloseElement();
                }
                else
                {
                  UserAccess.FirstOrDefault(x => x.Icon == "user").Text = string.Empty;
                  __builder3.OpenElement(75, "div");
                  __builder3.AddAttribute(76, "class", "row form-group");
                  __builder3.AddAttribute(77, "style", "padding: 3px 20px 0 0; float: right;");
                  __builder3.OpenElement(78, "span");
                  __builder3.OpenComponent<TelerikMenu<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(79);
                  __builder3.AddAttribute(80, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(UserAccess));
                  __builder3.AddAttribute(81, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(MenuModel.Text)));
                  __builder3.AddAttribute(82, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>(this, OnProfileClick));
                  __builder3.CloseComponent();
                  __builder3.CloseElement();
                  __builder3.CloseElement();
                }
              }
              __builder3.OpenComponent<TelerikButton>(83);
              __builder3.AddAttribute(84, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Telerik.FontIcons.FontIcon>(Telerik.FontIcons.FontIcon.Menu));
              // The button toggles the drawer through MenuDrawerRef, which the reference capture
              // below assigns once the drawer component exists.
              __builder3.AddAttribute(85, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => MenuDrawerRef.ToggleAsync()));
              __builder3.AddAttribute(86, "Class", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("l-page-menu-button"));
              __builder3.AddAttribute(87, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Menu"));
              __builder3.CloseComponent();
              __builder3.AddMarkupContent(88, "\r\n              ");
              // The drawer overlays the page, never collapses to a mini strip, and binds Expanded
              // both ways to IsMenuDrawerExpanded. The custom Template replaces Telerik's default
              // item rendering, so item clicks are handled in the template.
              __builder3.OpenComponent<TelerikDrawer<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(89);
              __builder3.AddAttribute(90, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>(MenuData));
              __builder3.AddAttribute(91, "MiniMode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
              __builder3.AddAttribute(92, "Mode", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Telerik.Blazor.Components.DrawerMode>(DrawerMode.Overlay));
              __builder3.AddAttribute(93, "Expanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsMenuDrawerExpanded));
              __builder3.AddAttribute(94, "ExpandedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsMenuDrawerExpanded = __value, IsMenuDrawerExpanded)));
              __builder3.AddAttribute(95, "Template", (Microsoft.AspNetCore.Components.RenderFragment<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>>) ((menuDrawerContext) => (__builder4) => {
                __builder4.OpenElement(96, "div");
                __builder4.AddAttribute(97, "class", "k-drawer-items");
                __builder4.AddAttribute(98, "role", "menubar");
                __builder4.AddAttribute(99, "aria-orientation", "vertical");
                // The template reads IsMenuDrawerExpanded, so a collapsed drawer renders only the
                // empty items container. The header shows the authenticated identity's name from
                // the AuthorizeView context, not the UserName used in the top menu.
                if (IsMenuDrawerExpanded)
                {
                  __builder4.OpenElement(100, "div");
                  __builder4.AddAttribute(101, "class", "text-center drawer-header l-page-menu-drawer-header");
                  __builder4.OpenElement(102, "div");
                  __builder4.AddAttribute(103, "class", "l-page-menu-container");
                  __builder4.AddAttribute(104, "style", "padding-top: 8px; height: 2.5rem;");
                  __builder4.OpenElement(105, "div");
                  __builder4.AddAttribute(106, "class", "l-page-menu-user");
                  __builder4.AddContent(107, context.User.Identity.Name);
                  __builder4.CloseElement();
                  __builder4.CloseElement();
                  __builder4.CloseElement();
                  __builder4.AddMarkupContent(108, "\r\n                      ");
                  __builder4.OpenElement(109, "ul");
                  // The foreach variable is new on each pass, so each item's click handler keeps
                  // its own item. A click first awaits the drawer toggle, which closes the open
                  // drawer, and only then awaits MenuNavigation with that item's Url.
                  foreach (var item in menuDrawerContext)
                  {
                    __builder4.OpenElement(110, "li");
                    __builder4.AddAttribute(111, "class", "k-drawer-item");
                    __builder4.AddAttribute(112, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async x => {
                      await MenuDrawerRef.ToggleAsync();
                      await MenuNavigation(item.Url);
                    }
                    ));
                    __builder4.OpenElement(113, "span");
                    // The icon class is built from the item's Icon text. For example, an Icon of
                    // "home" gives the class "k-icon k-i-home".
                    __builder4.AddAttribute(114, "class", "k-icon k-i-" + item.Icon);
                    __builder4.AddAttribute(115, "style", "margin-right: 8px;");
                    __builder4.CloseElement();
                    __builder4.AddMarkupContent(116, "\r\n                            ");
                    __builder4.OpenElement(117, "div");
                    __builder4.AddAttribute(118, "class", "item-descr-wrap");
                    __builder4.OpenElement(119, "div");
                    __builder4.AddContent(120, item.Text);
                    __builder4.CloseElement();
                    __builder4.CloseElement();
                    __builder4.CloseElement();
                  }
                  __builder4.CloseElement();
                  __builder4.AddMarkupContent(121, "\r\n                      <div class=\"text-center drawer-footer\"></div>");
                }
                __builder4.CloseElement();
              }
              ));
              // This capture stores the rendered drawer instance in MenuDrawerRef after each
              // render. The menu button and the item clicks toggle the drawer through this
              // reference.
              __builder3.AddComponentReferenceCapture(122, __value => MenuDrawerRef = (Telerik.Blazor.Components.TelerikDrawer<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.MenuModel>)__value);
              __builder3.CloseComponent();
              __builder3.CloseElement();
              __builder3.CloseElement();
              // Until the user has loaded, a loading spinner stands in place of the main area. The
              // footer renders in both cases.
              if (IsUserLoaded)
              {
                __builder3.AddMarkupContent(123, "<div id=\"main-header-spacer\"></div>\r\n            ");
                __builder3.OpenElement(124, "div");
                __builder3.AddAttribute(125, "id", "l-main");
                __builder3.AddAttribute(126, "style", MainStyle);
                // IsFixed true tells the framework that Channel will not change, so descendants
                // get its first value and are not re-rendered when it changes. The nested Firm and
                // AuthorizationResourceContext cascades are not fixed and do pass on updates.
                __builder3.OpenComponent<CascadingValue<UserChannelDto>>(127);
                __builder3.AddAttribute(128, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Channel"));
                __builder3.AddAttribute(129, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User.UserChannelDto>(Channel));
                __builder3.AddAttribute(130, "IsFixed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder3.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                  __builder4.OpenComponent<CascadingValue<AuthenticateResponseChannelFirmSummary>>(132);
                  __builder4.AddAttribute(133, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Firm"));
                  __builder4.AddAttribute(134, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelFirmSummary>(Firm));
                  __builder4.AddAttribute(135, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                    __builder5.OpenComponent<CascadingValue<AuthorizationResourceContext>>(136);
                    __builder5.AddAttribute(137, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("AuthorizationResourceContext"));
                    __builder5.AddAttribute(138, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization.AuthorizationResourceContext>(AuthorizationResourceContext));
                    __builder5.AddAttribute(139, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                      // UserSignedEULA is read through the type name, so it is a static member
                      // shared by every instance. The body, under the ErrorMessage cascade,
                      // renders when that flag is true or the channel's EULABehavior equals
                      // DisplayEULA. In every other case the EULA component replaces the body.
                      if (UserLayoutBase.UserSignedEULA || Channel.EULABehavior == ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.EULABehaviorDto.DisplayEULA) {
                        __builder6.OpenComponent<CascadingValue<System.String>>(140);
                        __builder6.AddAttribute(141, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("ErrorMessage"));
                        __builder6.AddAttribute(142, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(ErrorMessage));
                        __builder6.AddAttribute(143, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                          if (string.IsNullOrEmpty(ErrorMessage)) {
                            __builder7.AddContent(144, Body);
                          }
                          else {
                            __builder7.OpenComponent<Errors>(145);
                            __builder7.CloseComponent();
                          }
                        }
                        ));
                        __builder6.CloseComponent();
                      }
                      else {
                        __builder6.OpenComponent<EULA>(146);
                        __builder6.CloseComponent();
                      }
                    }
                    ));
                    __builder5.CloseComponent();
                  }
                  ));
                  __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
                __builder3.CloseElement();
              }
              else {
                // This spinner is shown in the full frame while the user is still loading. It is
                // separate from the channel-level spinner further down.
                __builder3.AddMarkupContent(147, "<div class=\"row justify-content-center align-self-center\" style=\"top: 30vh;\"><div class=\"spinner-border\" role=\"status\"></div>\r\n              <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
              }
              __builder3.OpenElement(148, "div");
              __builder3.AddAttribute(149, "id", "l-footer");
              __builder3.AddContent(150, (Microsoft.AspNetCore.Components.MarkupString)(Channel.GlobalStyle.Footer));
              __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
          }
        }
        else if (ChannelDisabledOrInactive)
        {
          // The channel ID is added as text content, so it is encoded. The message reads, for
          // example, "Channel 'abc' not available."
          __builder2.OpenElement(151, "div");
          __builder2.AddAttribute(152, "class", "row justify-content-center align-self-center");
          __builder2.AddMarkupContent(153, "\r\n        Channel '");
          __builder2.AddContent(154, ChannelID);
          __builder2.AddMarkupContent(155, "\' not available.\r\n      ");
          __builder2.CloseElement();
        }
        else {
          __builder2.AddMarkupContent(156, "<br>\r\n      ");
          __builder2.AddMarkupContent(157, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n        <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
        }
        // This message is independent of the branch above, so a failed load whose other flags are
        // unset shows the loading spinner and this message together.
        if (ChannelFailedToLoad)
        {
          __builder2.OpenElement(158, "div");
          __builder2.AddAttribute(159, "class", "row justify-content-center align-self-center");
          __builder2.AddMarkupContent(160, "\r\n        Channel '");
          __builder2.AddContent(161, ChannelID);
          __builder2.AddMarkupContent(162, "\' not found. Please verify the URL and try again.\r\n      ");
          __builder2.CloseElement();
        }
        // The window is modal, and Visible is bound both ways to IsProfileWindowVisible, so
        // Cancel, the Close action and the component itself all hide it through that field. For
        // example, at a 600px viewport IsLarge is true and the width becomes auto; at 1024px it is
        // a fixed 600px.
        __builder2.OpenComponent<TelerikWindow>(163);
        __builder2.AddAttribute(164, "Width", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(IsLarge ? "auto" : "600px"));
        __builder2.AddAttribute(165, "Height", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("auto"));
        __builder2.AddAttribute(166, "Modal", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder2.AddAttribute(167, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsProfileWindowVisible));
        __builder2.AddAttribute(168, "VisibleChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => IsProfileWindowVisible = __value, IsProfileWindowVisible)));
        __builder2.AddAttribute(169, "WindowTitle", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
          // The title says "Switch Active Firm" when SwitchFirmOrChannel is true and "Switch
          // Active Channel" otherwise.
          __builder3.AddMarkupContent(170, "\r\n        Switch Active ");
          __builder3.AddContent(171, SwitchFirmOrChannel ? "Firm" : "Channel");
        }
        ));
        __builder2.AddAttribute(172, "WindowContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
          // In firm mode only a firm dropdown is offered, and only when AvailableFirms has more
          // than one entry. With zero or one firm, or a null list, the window shows just the
          // Cancel and Submit buttons.
          if (SwitchFirmOrChannel)
          {
            if (AvailableFirms != null && AvailableFirms.Count > 1)
            {
              __builder3.OpenElement(173, "div");
              __builder3.AddAttribute(174, "class", "row form-group");
              __builder3.AddMarkupContent(175, "<div class=\"col-3\"><label>Selected Firm</label></div>\r\n              ");
              __builder3.OpenElement(176, "div");
              __builder3.AddAttribute(177, "class", "col-9");
              __builder3.OpenComponent<TelerikDropDownList<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelFirmSummary, System.String>>(178);
              __builder3.AddAttribute(179, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelFirmSummary>>(AvailableFirms));
              __builder3.AddAttribute(180, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(AuthenticateResponseChannelFirmSummary.FirmName)));
              __builder3.AddAttribute(181, "ValueField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(AuthenticateResponseChannelFirmSummary.ChannelFirmId)));
              __builder3.AddAttribute(182, "Width", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("100%"));
              // Value, ValueChanged and ValueExpression together bind the selection both ways to
              // CurrentFirm. The dropdown shows FirmName and stores the firm's ChannelFirmId.
              __builder3.AddAttribute(183, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(CurrentFirm));
              __builder3.AddAttribute(184, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => CurrentFirm = __value, CurrentFirm)));
              __builder3.AddAttribute(185, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => CurrentFirm));
              __builder3.AddAttribute(186, "PopupSettings", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<DropDownListPopupSettings>(187);
                // The popup height depends on the count of CurrentAvailableFirms. Nine or more
                // entries give a fixed 250px popup; eight or fewer size it to its content.
                __builder4.AddAttribute(188, "Height", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>((CurrentAvailableFirms.Count() > 8) ? "250px" : "auto"));
                __builder4.CloseComponent();
              }
              ));
              __builder3.CloseComponent();
              __builder3.CloseElement();
              __builder3.CloseElement();
            }
          }
          else
          {
            // In channel mode the channel dropdown appears when at least one channel is available.
            // Its ValueChanged writes CurrentChannel, and its OnChange also passes the chosen
            // value, typed as object, to OnChannelSelectionClick in the base class.
            if (AvailableChannels != null && AvailableChannels.Count > 0)
            {
              __builder3.OpenElement(189, "div");
              __builder3.AddAttribute(190, "class", "row form-group");
              __builder3.AddMarkupContent(191, "<div class=\"col-3\" style=\"padding-right: 10px;\"><label>Selected Channel</label></div>\r\n              ");
              __builder3.OpenElement(192, "div");
              __builder3.AddAttribute(193, "class", "col-9");
              __builder3.OpenComponent<TelerikDropDownList<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelUserSummary, System.String>>(194);
              __builder3.AddAttribute(195, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelUserSummary>>(AvailableChannels));
              __builder3.AddAttribute(196, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(AuthenticateResponseChannelUserSummary.ChannelName)));
              __builder3.AddAttribute(197, "ValueField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(AuthenticateResponseChannelUserSummary.ChannelId)));
              __builder3.AddAttribute(198, "Width", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("100%"));
              __builder3.AddAttribute(199, "OnChange", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Object>(this, OnChannelSelectionClick));
              __builder3.AddAttribute(200, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(CurrentChannel));
              __builder3.AddAttribute(201, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => CurrentChannel = __value, CurrentChannel)));
              __builder3.AddAttribute(202, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => CurrentChannel));
              __builder3.AddAttribute(203, "PopupSettings", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<DropDownListPopupSettings>(204);
                __builder4.AddAttribute(205, "Height", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("auto"));
                __builder4.CloseComponent();
              }
              ));
              __builder3.CloseComponent();
              __builder3.CloseElement();
              __builder3.CloseElement();
            }
            // The firm dropdown in channel mode lists CurrentAvailableFirms and appears only when
            // that list has more than one entry. Like the firm-mode dropdown, it binds to
            // CurrentFirm by ChannelFirmId.
            if (CurrentAvailableFirms != null && CurrentAvailableFirms.Count > 1)
            {
              __builder3.OpenElement(206, "div");
              __builder3.AddAttribute(207, "class", "row form-group");
              __builder3.AddMarkupContent(208, "<div class=\"col-3\"><label>Selected Firm</label></div>\r\n              ");
              __builder3.OpenElement(209, "div");
              __builder3.AddAttribute(210, "class", "col-9");
              __builder3.OpenComponent<TelerikDropDownList<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelFirmSummary, System.String>>(211);
              __builder3.AddAttribute(212, "Data", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.AuthenticateResponseChannelFirmSummary>>(CurrentAvailableFirms));
              __builder3.AddAttribute(213, "TextField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(AuthenticateResponseChannelFirmSummary.FirmName)));
              __builder3.AddAttribute(214, "ValueField", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(AuthenticateResponseChannelFirmSummary.ChannelFirmId)));
              __builder3.AddAttribute(215, "Width", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("100%"));
              __builder3.AddAttribute(216, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(CurrentFirm));
              __builder3.AddAttribute(217, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => CurrentFirm = __value, CurrentFirm)));
              __builder3.AddAttribute(218, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => CurrentFirm));
              __builder3.AddAttribute(219, "PopupSettings", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                __builder4.OpenComponent<DropDownListPopupSettings>(220);
                __builder4.AddAttribute(221, "Height", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>((CurrentAvailableFirms.Count() > 8) ? "250px" : "auto"));
                __builder4.CloseComponent();
              }
              ));
              __builder3.CloseComponent();
              __builder3.CloseElement();
              __builder3.CloseElement();
            }
          }
          // The button row appears in both modes. Cancel only hides the window and leaves
          // CurrentFirm and CurrentChannel as the dropdowns last set them.
          __builder3.OpenElement(222, "div");
          __builder3.AddAttribute(223, "class", "row form-group");
          __builder3.OpenElement(224, "div");
          __builder3.AddAttribute(225, "class", "col-12");
          __builder3.AddAttribute(226, "style", "margin-top: 25px;");
          __builder3.OpenComponent<TelerikButton>(227);
          __builder3.AddAttribute(228, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => {
            IsProfileWindowVisible = false;
          }
          ));
          __builder3.AddAttribute(229, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
            __builder4.AddContent(230, "Cancel");
          }
          ));
          __builder3.CloseComponent();
          __builder3.AddMarkupContent(231, "\r\n            ");
          // Submit calls OnSubmitClick from inside a lambda that does not await it. The label
          // reads IsSubmitting, showing a small spinner and "Submitting..." while that flag is
          // true and "Submit" otherwise.
          __builder3.OpenComponent<TelerikButton>(232);
          __builder3.AddAttribute(233, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => {
            OnSubmitClick();
          }
          ));
          __builder3.AddAttribute(234, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
            if (IsSubmitting)
            {
              __builder4.AddMarkupContent(235, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n                ");
              __builder4.AddMarkupContent(236, "<span>Submitting...</span>");
            }
            else
            {
              __builder4.AddMarkupContent(237, "<span>Submit</span>");
            }
          }
          ));
          __builder3.CloseComponent();
          __builder3.CloseElement();
          __builder3.CloseElement();
        }
        ));
        // The title-bar Close action does the same thing as Cancel: it sets IsProfileWindowVisible
        // to false.
        __builder2.AddAttribute(238, "WindowActions", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
          __builder3.OpenComponent<WindowAction>(239);
          __builder3.AddAttribute(240, "Name", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Close"));
          __builder3.AddAttribute(241, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, _ => {
            IsProfileWindowVisible = false;
          }
          ));
          __builder3.CloseComponent();
        }
        ));
        __builder2.CloseComponent();
      }
      ));
      // The empty fragment means unauthorized users get no header, menu, body or footer from this
      // layout.
      __builder.AddAttribute(242, "NotAuthorized", (Microsoft.AspNetCore.Components.RenderFragment<AuthenticationState>)((context) => (__builder2) => {
      }
      ));
      __builder.CloseComponent();
      __builder.AddMarkupContent(243, "\r\n\r\n");
      // This style block sits outside AuthorizeView, so it is always emitted. Because the style
      // element is not scoped, its rules apply to the whole document: a transparent, 30px-high
      // horizontal Telerik menu, padded arrow icons, dark menu links, and a transparent
      // profile-button class.
      __builder.AddMarkupContent(244, "<style>\r\n  .k-menu.k-menu-horizontal:not(.k-context-menu) {    \r\n    background: none;\r\n    padding: 0 9px 0 2px;\r\n    height: 30px;\r\n    margin-top: -3px;\r\n  }\r\n\r\n  .k-menu.k-menu-horizontal:not(.k-context-menu):hover {    \r\n    padding: 0 9px 0 2px;\r\n    height: 30px;\r\n    margin-top: -3px;\r\n  }\r\n  \r\n  .k-i-arrow-60-down::before {\r\n    padding-right: 8px;\r\n  }\r\n  \r\n  .k-menu-link {\r\n    color: #212529;\r\n    padding: 0.2rem;\r\n  }\r\n\r\n  .profile-button {\r\n    background-color: transparent;\r\n    border-color: transparent;\r\n  }\r\n\r\n  .profile-button:hover {\r\n    background-color: transparent;\r\n    border-color: transparent;\r\n  }\r\n</style>");
      #pragma warning restore 219, 612, 618
    }
  }
}
