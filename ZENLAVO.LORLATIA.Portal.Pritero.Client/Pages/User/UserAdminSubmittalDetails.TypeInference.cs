namespace __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User.UserAdminSubmittalDetails
{
    #line hidden
    /// <summary>
    /// The Razor helpers that UserAdminSubmittalDetails.PostEquipment.cs calls with positional arguments
    /// in the post-equipment search window. The same window in MeasureBuilderStepComponent.razor.cs
    /// names each argument: width, data, value and change for the manufacturer box, and value,
    /// off label, on label and change for the qualified-only switch.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreateTelerikComboBox_42<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Collections.Generic.IEnumerable<TItem> __arg1, int __seq2, TValue __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg3)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikComboBox<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Width", __arg0);
            __builder.AddAttribute(__seq1, "Data", __arg1);
            __builder.AddAttribute(__seq2, "Value", __arg2);
            __builder.AddAttribute(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }

        public static void CreateTelerikSwitch_43<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg3)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikSwitch<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Value", __arg0);
            __builder.AddAttribute(__seq1, "OffLabel", __arg1);
            __builder.AddAttribute(__seq2, "OnLabel", __arg2);
            __builder.AddAttribute(__seq3, "ValueChanged", __arg3);
            __builder.CloseComponent();
        }
    }
}
