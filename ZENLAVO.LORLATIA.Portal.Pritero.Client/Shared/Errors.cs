using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

/// <summary>
/// Shown by the user layout instead of the page body while the layout's error message is set; the
/// message comes in through the cascading value named "ErrorMessage".
/// </summary>
public class Errors : ComponentBase
{
    [CascadingParameter(Name = "ErrorMessage")]
    public string ErrorMessage { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "alert alert-danger");
        builder.AddAttribute(2, "role", "alert");
        builder.AddContent(3, ErrorMessage);
        builder.CloseElement();
    }
}
