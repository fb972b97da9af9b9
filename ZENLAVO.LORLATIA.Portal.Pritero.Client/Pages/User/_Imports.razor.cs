/*
 * Empty component that only names UserLayout as its layout.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;

[Microsoft.AspNetCore.Components.Layout(typeof(UserLayout))]
public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// Intentionally adds nothing, so this component produces no markup.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
    }
}
