using Microsoft.AspNetCore.Components;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    /// <summary>
    /// Wraps every page in TelerikRootComponent so Telerik components rendered inside Body have
    /// their required root.
    /// </summary>
    public class TelerikLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikRootComponent>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddContent(2, Body);
            }
            ));
            __builder.CloseComponent();
        }
    }
}
