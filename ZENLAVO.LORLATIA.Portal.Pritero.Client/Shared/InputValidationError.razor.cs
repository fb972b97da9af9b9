/*
 * Renders a validation message as a pink inline box containing a Telerik font icon chosen by the
 * Icon parameter, a gap, and ErrorMessage as encoded text. A style block defining .error-message
 * follows the box and is emitted by every instance, so each rendered error carries its own copy of
 * the CSS.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;

public class InputValidationError: ComponentBase
{
    [Parameter]
    public string ErrorMessage { get; set; }
    
    [Parameter]
    public FontIcon Icon { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "error-message");
        builder.OpenElement(2, "span");
        builder.OpenComponent<TelerikFontIcon>(3);
        builder.AddAttribute(4, "Icon", (FontIcon?)Icon);
        builder.CloseComponent();
        // Two non-breaking spaces keep a visible gap between icon and text that ordinary HTML
        // whitespace collapsing would reduce. A null ErrorMessage leaves only the icon.
        builder.AddContent(5, "\u00A0\u00A0");
        builder.AddContent(6, ErrorMessage);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n\r\n");
        builder.AddMarkupContent(8, "<style>\r\n  .error-message {\r\n    background-color: #f5c6cb;\r\n    border-color: #f8d7da;\r\n    border-radius: 3px;\r\n    color: #721c24;\r\n    display: inline-block;\r\n    height: auto;\r\n    margin-bottom: 10px;\r\n    margin-top: 5px;\r\n    padding: 5px 10px;\r\n    width: auto;\r\n  }\r\n\r\n  /*.arrow-up {\r\n    display: block;\r\n    width: 0;\r\n    height: 0;\r\n    margin-top: -12px;\r\n    color: #f5c6cb;\r\n    border-left: 10px solid transparent;\r\n    border-right: 10px solid transparent;\r\n    border-bottom: 10px solid;\r\n  }*/\r\n</style>");
    }
}
