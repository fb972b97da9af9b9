/*
 * Builds the post-equipment search panel of the submittal details page as a Blazor render tree,
 * choosing the layout from PostEquipmentIncentiveTemplateType. For the bottom-up system lighting
 * type it emits the search inputs, an add-criteria button, an optional manual Search button, the
 * list of extra criteria with remove buttons, a scrollable page of result cards with pagers, and a
 * Cancel button. Other template types get a single placeholder div. Every input writes its new
 * value into a field of the partial class and then awaits PostEquipmentSearchOnChangeHandler, so
 * the search state lives in shared component fields. The results area reads IsSearching,
 * PostEquipmentSystemConfigurationWithValueDtos and the page fields to choose between a spinner,
 * the current page of cards and the pagers.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Text.Json;
using Telerik.Blazor.Components.Editor;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using Telerik.FontIcons;
using System.Web;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class UserAdminSubmittalDetails : ComponentBase
    {
        /// <summary>
        /// Writes the whole panel into the builder it is given. Each OpenElement or OpenComponent
        /// must be matched by a CloseElement or CloseComponent in reverse nesting order. If a pair
        /// is left unbalanced, every frame after it attaches to the wrong parent. The first integer
        /// argument of each call is the frame sequence number that Blazor uses to diff one render
        /// against the next. These numbers follow source order, run here from 1954 to 2128, and
        /// must not change between renders. Any new frame therefore needs its own number rather
        /// than a reused one.
        /// </summary>
        private void RenderPostEquipmentContent(RenderTreeBuilder __builder3)
        {
            // Only this template type gets the interactive search. The three later branches write
            // fixed text and read none of the search fields.
            if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.BottomUpSystemLighting)
            {
                __builder3.AddMarkupContent(1954, "<div class=\"col-1\"></div>\r\n              ");
                __builder3.OpenElement(1955, "div");
                __builder3.AddAttribute(1956, "class", "col-12");
                // This row holds every control block up to and including the more-than-100 notice.
                // It stays open until after that notice, so all those blocks are siblings inside
                // it.
                __builder3.OpenElement(1957, "div");
                __builder3.AddAttribute(1958, "class", "row");
                __builder3.AddAttribute(1959, "style", "padding-left:15px;");
                // The scope id search box is left out entirely when the channel's static style
                // sets HideQPLSearch. Its field, PostEquipmentScopeId, then keeps whatever value
                // it already had.
                if (!Channel.ProjectBuildStyle.StaticStyle.HideQPLSearch)
                {
                    __builder3.OpenElement(1960, "div");
                    __builder3.AddAttribute(1961, "class", "postEquipment-control-padding");
                    __builder3.OpenElement(1962, "div");
                    __builder3.AddAttribute(1963, "class", "row");
                    __builder3.OpenElement(1964, "div");
                    __builder3.AddAttribute(1965, "class", "l-postequipment-label-content");
                    __builder3.OpenElement(1966, "b");
                    __builder3.OpenElement(1967, "label");
                    // Label text is looked up by key for the channel's build style through
                    // DynamicText.GetReplacementText. The same key also feeds the text box Title,
                    // so the visible label and the tooltip always match.
                    __builder3.AddContent(1968, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchQplIdLabel"));
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(1969, "\r\n                      ");
                    __builder3.OpenElement(1970, "div");
                    __builder3.AddAttribute(1971, "class", "row");
                    __builder3.OpenElement(1972, "div");
                    __builder3.AddAttribute(1973, "class", "l-postequipment-data-content");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikTextBox>(1974);
                    __builder3.AddAttribute(1975, "Width", "100%");
                    __builder3.AddAttribute(1976, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchQplIdLabel")));
                    __builder3.AddAttribute(1977, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(PostEquipmentScopeId));
                    // Value and ValueChanged together form a two-way binding on
                    // PostEquipmentScopeId. The field is assigned before the handler is awaited,
                    // so the search reads the new text. Swapping the two steps would make the
                    // search run with the previous value.
                    __builder3.AddAttribute(1978, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, new Func<string, Task>(async (string val) =>
                    {
                        PostEquipmentScopeId = val;
                        await PostEquipmentSearchOnChangeHandler();
                    }))));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                __builder3.OpenElement(1979, "div");
                __builder3.AddAttribute(1980, "class", "postEquipment-control-padding");
                __builder3.OpenElement(1981, "div");
                __builder3.AddAttribute(1982, "class", "row");
                __builder3.OpenElement(1983, "div");
                __builder3.AddAttribute(1984, "class", "l-postequipment-label-content");
                __builder3.OpenElement(1985, "b");
                __builder3.OpenElement(1986, "label");
                __builder3.AddContent(1987, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchManufacturerLabel"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(1988, "\r\n                    ");
                __builder3.OpenElement(1989, "div");
                __builder3.AddAttribute(1990, "class", "row");
                __builder3.OpenElement(1991, "div");
                __builder3.AddAttribute(1992, "class", "l-postequipment-data-content");
                // The manufacturer combo box is created through a type-inference helper. The
                // helper receives the builder, each value paired with its sequence number, a 300px
                // width, PostEquipmentManufacturers, the current PostEquipmentManufacturer and a
                // string callback. The callback follows the same pattern as the text boxes: store
                // the new value, then await the search handler.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User.UserAdminSubmittalDetails.TypeInference.CreateTelerikComboBox_42(__builder3, 1993, 1994, "300px", 1995, PostEquipmentManufacturers, 1996, PostEquipmentManufacturer, 1997, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, async (string val) =>
                {
                    PostEquipmentManufacturer = val;
                    await PostEquipmentSearchOnChangeHandler();
                }));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(1998, "\r\n                  ");
                __builder3.OpenElement(1999, "div");
                __builder3.AddAttribute(2000, "class", "postEquipment-control-padding");
                __builder3.OpenElement(2001, "div");
                __builder3.AddAttribute(2002, "class", "row");
                __builder3.OpenElement(2003, "div");
                __builder3.AddAttribute(2004, "class", "l-postequipment-label-content");
                __builder3.OpenElement(2005, "b");
                __builder3.OpenElement(2006, "label");
                __builder3.AddContent(2007, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchModelLabel"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2008, "\r\n                    ");
                __builder3.OpenElement(2009, "div");
                __builder3.AddAttribute(2010, "class", "row");
                __builder3.OpenElement(2011, "div");
                __builder3.AddAttribute(2012, "class", "l-postequipment-data-content");
                // Model text box, bound to PostEquipmentModel in the same way as the scope id box.
                // Its label and Title come from the postEquipmentSearchModelLabel key.
                __builder3.OpenComponent<Telerik.Blazor.Components.TelerikTextBox>(2013);
                __builder3.AddAttribute(2014, "Width", "100%");
                __builder3.AddAttribute(2015, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchModelLabel")));
                __builder3.AddAttribute(2016, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(PostEquipmentModel));
                // Typing a model stores the text in PostEquipmentModel before the shared search
                // handler is awaited.
                __builder3.AddAttribute(2017, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, new Func<string, Task>(async (string val) =>
                {
                    PostEquipmentModel = val;
                    await PostEquipmentSearchOnChangeHandler();
                }))));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2018, "\r\n                  ");
                __builder3.OpenElement(2019, "div");
                __builder3.AddAttribute(2020, "class", "postEquipment-control-padding");
                __builder3.OpenElement(2021, "div");
                __builder3.AddAttribute(2022, "class", "row mr-0");
                __builder3.OpenElement(2023, "div");
                __builder3.AddAttribute(2024, "class", "l-postequipment-label-content");
                __builder3.OpenElement(2025, "b");
                __builder3.OpenElement(2026, "label");
                __builder3.AddContent(2027, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchIncludeQualifiedEquipmentLabel"));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2028, "\r\n                    ");
                __builder3.OpenElement(2029, "div");
                __builder3.AddAttribute(2030, "class", "row mr-0");
                __builder3.OpenElement(2031, "div");
                __builder3.AddAttribute(2032, "class", "l-postequipment-data-content");
                // The switch is bound to PostEquipmentOnlyIncludeQualifiedEquipment and shows "No"
                // and "Yes" as its two state labels. A toggle stores the bool and reruns the
                // search through the same handler as the other inputs.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User.UserAdminSubmittalDetails.TypeInference.CreateTelerikSwitch_43(__builder3, 2033, 2034, PostEquipmentOnlyIncludeQualifiedEquipment, 2035, "No", 2036, "Yes", 2037, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, async (bool val) =>
                {
                    PostEquipmentOnlyIncludeQualifiedEquipment = val;
                    await PostEquipmentSearchOnChangeHandler();
                }));
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2038, "\r\n                  ");
                __builder3.OpenElement(2039, "div");
                __builder3.AddAttribute(2040, "class", "postEquipment-control-padding");
                // The empty &nbsp; label row takes up the height of a label row, so the button
                // below it sits level with the labelled inputs beside it. The same spacer appears
                // before the Search button and the 100-result notice.
                __builder3.AddMarkupContent(2041, "<div class=\"row\"><div class=\"l-postequipment-label-content\"><b><label>&nbsp;</label></b></div></div>\r\n                    ");
                __builder3.OpenElement(2042, "div");
                __builder3.AddAttribute(2043, "class", "row");
                __builder3.OpenElement(2044, "div");
                __builder3.AddAttribute(2045, "class", "l-postequipment-data-content");
                __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(2046);
                __builder3.AddAttribute(2047, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)Telerik.FontIcons.FontIcon.PlusCircleOutline));
                // The add-criteria button hands the click to AddSearchCriteriaOnClickHandler. Its
                // caption uses the postEquipmentSearchCriteriaLabel key, the same key that
                // RenderAddSearchCriterionTitle shows.
                __builder3.AddAttribute(2048, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddSearchCriteriaOnClickHandler)));
                __builder3.AddAttribute(2049, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.AddContent(2050, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchCriteriaLabel"));
                }));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                // The explicit Search button appears only when AutoSearchEquipmentOnChange is
                // false. The inputs above call PostEquipmentSearchOnChangeHandler whatever this
                // flag is set to. This button adds a separate trigger through
                // PostEquipmentSearchButtonOnClickHandler.
                if (!Channel.ProjectBuildStyle.AutoSearchEquipmentOnChange)
                {
                    __builder3.OpenElement(2051, "div");
                    __builder3.AddAttribute(2052, "class", "postEquipment-control-padding");
                    __builder3.AddMarkupContent(2053, "<div class=\"row\"><div class=\"l-postequipment-label-content\"><b><label>&nbsp;</label></b></div></div>\r\n                      ");
                    __builder3.OpenElement(2054, "div");
                    __builder3.AddAttribute(2055, "class", "row");
                    __builder3.OpenElement(2056, "div");
                    __builder3.AddAttribute(2057, "class", "l-postequipment-data-content");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(2058);
                    __builder3.AddAttribute(2059, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)Telerik.FontIcons.FontIcon.Search));
                    __builder3.AddAttribute(2060, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, PostEquipmentSearchButtonOnClickHandler)));
                    __builder3.AddAttribute(2061, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.AddContent(2062, "Search");
                    }));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                // The notice appears once the result count reaches 100. It tells the user to
                // narrow the search with more criteria rather than scroll through all results.
                if (PostEquipmentSystemConfigurationWithValueDtos.Count() >= 100)
                {
                    __builder3.AddMarkupContent(2063, "<div class=\"postEquipment-control-padding\"><div class=\"row\"><div class=\"l-postequipment-label-content\"><b><label>&nbsp;</label></b></div></div>\r\n                      <div class=\"row\"><div class=\"l-postequipment-data-content\"><label><b>More than 100 results were found. Add additional criteria to filter results.</b></label></div></div></div>");
                }
                // Closes the control row. The criteria list below is a separate row, so removing a
                // criterion does not shift the search inputs.
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2064, "\r\n                ");
                __builder3.OpenElement(2065, "div");
                __builder3.AddAttribute(2066, "class", "row");
                // Each entry in AdditionalCriteria is shown as its PropertyName in bold, a space,
                // its Operator, a space, and its Value as a string in bold. For example, a
                // criterion with PropertyName "Watts", Operator "<" and Value 50 reads "Watts <
                // 50". An empty list renders an empty row.
                foreach (var criteria in AdditionalCriteria)
                {
                    __builder3.OpenElement(2067, "div");
                    __builder3.AddAttribute(2068, "style", "padding-left:45px;");
                    __builder3.AddMarkupContent(2069, "<div class=\"row\"><div><b><label>&nbsp;</label></b></div></div>\r\n                      ");
                    __builder3.OpenElement(2070, "div");
                    __builder3.AddAttribute(2071, "class", "row");
                    __builder3.OpenElement(2072, "div");
                    __builder3.OpenElement(2073, "strong");
                    __builder3.AddContent(2074, criteria.PropertyName);
                    __builder3.CloseElement();
                    __builder3.AddContent(2075, " ");
                    __builder3.AddContent(2076, criteria.Operator);
                    __builder3.AddContent(2077, " ");
                    __builder3.OpenElement(2078, "strong");
                    __builder3.AddContent(2079, criteria.Value.ToString());
                    __builder3.CloseElement();
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(2080);
                    __builder3.AddAttribute(2081, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)Telerik.FontIcons.FontIcon.Trash));
                    __builder3.AddAttribute(2082, "Class", "transparent-button");
                    // The click lambda captures the foreach variable criteria. In C# each
                    // iteration gets its own copy of that variable, so every trash button removes
                    // its own entry. The removal runs later, on click, so the list is not changed
                    // while this foreach is still enumerating it.
                    __builder3.AddAttribute(2083, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (Microsoft.AspNetCore.Components.Web.MouseEventArgs _) =>
                    {
                        // After the entry is removed, the search handler runs again, so the
                        // results reflect the remaining criteria.
                        AdditionalCriteria.Remove(criteria);
                        PostEquipmentSearchOnChangeHandler();
                    })));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                __builder3.CloseElement();
                // "No Results Found" appears only when the result list is null or empty and no
                // search is running. This keeps the message from showing next to the spinner while
                // a search is still in progress.
                if (PostEquipmentSystemConfigurationWithValueDtos == null || PostEquipmentSystemConfigurationWithValueDtos.Count() == 0)
                {
                    if (!IsSearching)
                    {
                        __builder3.AddMarkupContent(2084, "<div class=\"row\" style=\"padding-left:15px;padding-top:10px;\"><label><b>No Results Found</b></label></div>");
                    }
                }
                __builder3.OpenElement(2085, "div");
                __builder3.AddAttribute(2086, "class", "row");
                __builder3.OpenElement(2087, "div");
                __builder3.AddAttribute(2088, "class", "col-12");
                __builder3.OpenElement(2089, "div");
                __builder3.AddAttribute(2090, "class", "l-postequipment-grid-content");
                __builder3.OpenElement(2091, "div");
                // A fixed 400px region scrolls vertically only. It holds either the current page
                // of cards or the spinner, so the Cancel button below stays in the same place.
                __builder3.AddAttribute(2092, "style", "height: 400px; overflow-y: auto; overflow-x: hidden");
                if (!IsSearching)
                {
                    // Pages are 1-based: page 1 skips nothing. With page 3 and a page size of 10,
                    // Skip(20).Take(10) yields items 21 to 30. A last page holding only 45 items
                    // yields items 41 to 45. ToList takes the slice once before the cards are
                    // emitted.
                    foreach (var item in PostEquipmentSystemConfigurationWithValueDtos.Skip((PostEquipmentSearchResultsPage - 1) * PostEquipmentSearchResultsPageSize).Take(PostEquipmentSearchResultsPageSize).ToList())
                    {
                        // Each card receives its configuration, the shared
                        // EquipmentSearchResultStyles and PropertyMappings lists, and a selection
                        // callback to SelectPostEquipmentOnClickHandler. IsExpanded is fixed at
                        // false, so every card starts collapsed on each render.
                        __builder3.OpenComponent<ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.SearchResultCard>(2093);
                        __builder3.AddAttribute(2094, "SystemConfiguration", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.SystemConfigurationWithValueDto>(item));
                        __builder3.AddAttribute(2095, "EquipmentSearchResultStyles", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.EquipmentSearchResultStyleDto>>(EquipmentSearchResultStyles));
                        __builder3.AddAttribute(2096, "Mappings", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.VirtualProductPropertyDto>>(PropertyMappings));
                        __builder3.AddAttribute(2097, "SystemConfigurationSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.SystemConfigurationWithValueDto>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.SystemConfigurationWithValueDto>(this, SelectPostEquipmentOnClickHandler)));
                        __builder3.AddAttribute(2098, "IsExpanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                        __builder3.CloseComponent();
                    }
                }
                else
                {
                    // While IsSearching is true, the spinner takes the place of the cards. The
                    // pagers and the no-results message are also suppressed during that time.
                    __builder3.AddMarkupContent(2099, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n                            <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Updating results...</div></div>");
                }
                __builder3.CloseElement();
                if (!IsSearching)
                {
                    // Two pagers are emitted, with ids large-pager and small-pager. Both read and
                    // write the same PostEquipmentSearchResultsPage, so a page change on either
                    // one moves both.
                    __builder3.OpenElement(2100, "div");
                    __builder3.AddAttribute(2101, "id", "large-pager");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikPager>(2102);
                    // Total is the full result count, and from it the pager works out the page
                    // count. For example, 45 results with a page size of 10 give 5 pages.
                    __builder3.AddAttribute(2103, "Total", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PostEquipmentSystemConfigurationWithValueDtos.Count));
                    __builder3.AddAttribute(2104, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PostEquipmentSearchResultsPageSize));
                    __builder3.AddAttribute(2105, "Page", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PostEquipmentSearchResultsPage));
                    // A page change assigns the new number to PostEquipmentSearchResultsPage. The
                    // next render recomputes the Skip and Take slice from it.
                    __builder3.AddAttribute(2106, "PageChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => PostEquipmentSearchResultsPage = __value, PostEquipmentSearchResultsPage))));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(2107, "\r\n                        ");
                    __builder3.OpenElement(2108, "div");
                    __builder3.AddAttribute(2109, "id", "small-pager");
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikPager>(2110);
                    __builder3.AddAttribute(2111, "Total", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PostEquipmentSystemConfigurationWithValueDtos.Count));
                    __builder3.AddAttribute(2112, "PageSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PostEquipmentSearchResultsPageSize));
                    // The small pager limits itself to one numbered button. It otherwise matches
                    // the large pager in Total, PageSize and Page.
                    __builder3.AddAttribute(2113, "ButtonCount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                    __builder3.AddAttribute(2114, "Page", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PostEquipmentSearchResultsPage));
                    __builder3.AddAttribute(2115, "PageChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => PostEquipmentSearchResultsPage = __value, PostEquipmentSearchResultsPage))));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
                // These three closes end the grid-content div, the col-12 column and the row that
                // wrap the results.
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(2116, "\r\n                ");
                __builder3.OpenElement(2117, "div");
                __builder3.AddAttribute(2118, "class", "row");
                __builder3.OpenElement(2119, "div");
                __builder3.AddAttribute(2120, "class", "l-postequipment-label-content");
                // The Cancel button passes its click to CancelPostEquipmentOnClickHandler. It sits
                // in its own row under the results.
                __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(2121);
                __builder3.AddAttribute(2122, "Icon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>((object)Telerik.FontIcons.FontIcon.ArrowLeft));
                __builder3.AddAttribute(2123, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CancelPostEquipmentOnClickHandler)));
                __builder3.AddAttribute(2124, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.AddContent(2125, "Cancel");
                }));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            else if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.BottomUpSystem)
            {
                // For the bottom-up system type only the fixed text "Bottom Up System" is written,
                // with no inputs or results.
                __builder3.AddMarkupContent(2126, "<div>Bottom Up System</div>");
            }
            else if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.ProductLighting)
            {
                // The product lighting type likewise gets only the fixed text "Product".
                __builder3.AddMarkupContent(2127, "<div>Product</div>");
            }
            else
            {
                // Any other template type value falls through to "Unknown".
                __builder3.AddMarkupContent(2128, "<div>Unknown</div>");
            }
        }

        /// <summary>
        /// Renders the postEquipmentSearchCriteriaLabel text in bold, using sequence numbers 2135
        /// and 2136. These lie outside the range used by RenderPostEquipmentContent. The
        /// add-criteria button uses the same key, so changing that key's replacement text changes
        /// both places.
        /// </summary>
        private void RenderAddSearchCriterionTitle(RenderTreeBuilder __builder3)
        {
            __builder3.OpenElement(2135, "strong");
            __builder3.AddContent(2136, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchCriteriaLabel"));
            __builder3.CloseElement();
        }
    }
}
