/*
 * Renders one history entry of a submittal property value as card content. A Telerik CardBody
 * receives a nested fragment as its ChildContent, which lays out one row of four equal columns:
 * label, value, author and timestamp.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using Microsoft.AspNetCore.Components.Authorization;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Components.Forms;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
    public partial class UserAdminSubmittalDetails : ComponentBase
    {
        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diffing can match each element across
        /// renders. Keep them constant when editing columns.
        /// </summary>
        private RenderFragment<SubmittalPropertyValueHistoryDto> PropertyHistoryCardContent => history => builder =>
        {
            builder.OpenComponent<CardBody>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                var propertyValue = history.SubmittalPropertyValue;

                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "row");

                content.OpenElement(4, "div");
                content.AddAttribute(5, "class", "col-sm-3");
                // Uses the property id when the friendly name is null or empty. If the whole
                // property value is null, both branches are null and the cell stays empty.
                content.AddContent(6, !string.IsNullOrEmpty(propertyValue?.FriendlyName)
                    ? propertyValue?.FriendlyName
                    : propertyValue?.SubmittalPropertyId);
                content.CloseElement();

                content.OpenElement(7, "div");
                content.AddAttribute(8, "class", "col-sm-3");
                content.AddContent(9, propertyValue?.Value?.ToString());
                content.CloseElement();

                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "col-sm-3");
                content.AddContent(12, history.CreatedByFriendlyName);
                content.CloseElement();

                content.OpenElement(13, "div");
                content.AddAttribute(14, "class", "col-sm-3");
                content.AddContent(15, history.Timestamp);
                content.CloseElement();

                content.CloseElement();
            }));
            builder.CloseComponent();
        };
    }
}
