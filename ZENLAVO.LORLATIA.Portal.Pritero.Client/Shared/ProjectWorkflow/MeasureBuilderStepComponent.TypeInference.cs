/*
 * Static generic helpers that each add one Telerik component to a render tree. Each opens the
 * component at the given sequence number, adds one attribute for each sequence and value pair
 * under a fixed parameter name, and closes it. Because the methods are generic, C# infers TItem,
 * TValue or T from typed arguments such as the Data enumerable, the Value or the ValueChanged
 * callback, so callers never name the component's type arguments. The drop-down helpers differ in
 * which attributes they set.
 */
namespace __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.MeasureBuilderStepComponent
{
    #line hidden
    /// <summary>
    /// The Razor helpers that MeasureBuilderStepComponent.AddMeasureWindow.cs calls with positional arguments
    /// (the markup they were generated from is not here). Each argument goes to the parameter that
    /// the same component takes at that place elsewhere: the sequence number before it keeps its
    /// frame stable between renders.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The measure selection list: qualified opportunities shown by Name, keyed by Guid. The
        /// list can be used only while no measure is chosen.
        /// </summary>
        public static void CreateTelerikDropDownList_1<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Collections.Generic.IEnumerable<TItem> __arg2, int __seq3, global::System.Object __arg3, int __seq4, global::System.Object __arg4, int __seq5, TValue __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg6, int __seq7, global::System.Object __arg7, int __seq8, global::System.Object __arg8, int __seq9, global::System.Object __arg9, int __seq10, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg10, int __seq11, global::Microsoft.AspNetCore.Components.RenderFragment __arg11)
        {
            // The closed component type comes from the inferred arguments. Example: Data as
            // IEnumerable<X> and a string Value give TelerikDropDownList<X, string>.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<TItem, TValue>>(seq);
            // Class, Width, TextField and ValueField are typed object here, so a value of the
            // wrong type surfaces only when the component's parameters are set at runtime.
            __builder.AddAttribute(__seq0, "Class", __arg0);
            __builder.AddAttribute(__seq1, "Width", __arg1);
            __builder.AddAttribute(__seq2, "Data", __arg2);
            __builder.AddAttribute(__seq3, "TextField", __arg3);
            __builder.AddAttribute(__seq4, "ValueField", __arg4);
            // Value and ValueChanged share TValue, so the callback must accept exactly the bound
            // value's type.
            __builder.AddAttribute(__seq5, "Value", __arg5);
            __builder.AddAttribute(__seq6, "ValueChanged", __arg6);
            __builder.AddAttribute(__seq7, "Filterable", __arg7);
            __builder.AddAttribute(__seq8, "DefaultText", __arg8);
            __builder.AddAttribute(__seq9, "Enabled", __arg9);
            // The item template is a RenderFragment<TItem>, so it also fixes TItem and must match
            // the Data elements.
            __builder.AddAttribute(__seq10, "ItemTemplate", __arg10);
            __builder.AddAttribute(__seq11, "DropDownListSettings", __arg11);
            // Must pair with the OpenComponent above; all attributes are added between the two
            // calls.
            __builder.CloseComponent();
        }

        /// <summary>
        /// A number qualifier of the incentive: two decimals, no arrows, evaluated on blur.
        /// </summary>
        public static void CreateTelerikNumericTextBox_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3, int __seq4, T __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg5, int __seq6, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg6)
        {
            // The value, its change callback and its expression all use T, so for a decimal? value
            // every one of them must be decimal?.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikNumericTextBox<T>>(seq);
            __builder.AddAttribute(__seq0, "Width", __arg0);
            // OnBlur is an untyped EventCallback that carries no value; the new value arrives
            // through ValueChanged.
            __builder.AddAttribute(__seq1, "OnBlur", __arg1);
            __builder.AddAttribute(__seq2, "Arrows", __arg2);
            // Arrows and Decimals are passed as object, and their types are checked only at
            // runtime.
            __builder.AddAttribute(__seq3, "Decimals", __arg3);
            __builder.AddAttribute(__seq4, "Value", __arg4);
            __builder.AddAttribute(__seq5, "ValueChanged", __arg5);
            // The expression identifies the bound value, as Blazor's form components expect
            // alongside Value and ValueChanged.
            __builder.AddAttribute(__seq6, "ValueExpression", __arg6);
            __builder.CloseComponent();
        }

        /// <summary>
        /// A date qualifier of the incentive, evaluated on blur.
        /// </summary>
        public static void CreateTelerikDatePicker_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3, int __seq4, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg4)
        {
            // The same pattern as the numeric box without Arrows and Decimals; T is typically a
            // nullable DateTime.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDatePicker<T>>(seq);
            __builder.AddAttribute(__seq0, "Width", __arg0);
            // OnBlur is untyped, while the value itself arrives through ValueChanged.
            __builder.AddAttribute(__seq1, "OnBlur", __arg1);
            __builder.AddAttribute(__seq2, "Value", __arg2);
            __builder.AddAttribute(__seq3, "ValueChanged", __arg3);
            __builder.AddAttribute(__seq4, "ValueExpression", __arg4);
            __builder.CloseComponent();
        }

        /// <summary>
        /// A yes/no qualifier of the incentive, shown by Text and keyed by Value.
        /// </summary>
        public static void CreateTelerikDropDownList_4<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Collections.Generic.IEnumerable<TItem> __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Object __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Object> __arg4, int __seq5, TValue __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg6, int __seq7, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg7, int __seq8, global::Microsoft.AspNetCore.Components.RenderFragment __arg8)
        {
            // TItem comes from the Data items and TValue from the Value, so items and value may be
            // of different types.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Width", __arg0);
            __builder.AddAttribute(__seq1, "Data", __arg1);
            __builder.AddAttribute(__seq2, "TextField", __arg2);
            __builder.AddAttribute(__seq3, "ValueField", __arg3);
            // Two separate callbacks are attached: OnChange receives the value as object,
            // ValueChanged receives it as TValue.
            __builder.AddAttribute(__seq4, "OnChange", __arg4);
            __builder.AddAttribute(__seq5, "Value", __arg5);
            __builder.AddAttribute(__seq6, "ValueChanged", __arg6);
            __builder.AddAttribute(__seq7, "ValueExpression", __arg7);
            __builder.AddAttribute(__seq8, "DropDownListSettings", __arg8);
            __builder.CloseComponent();
        }

        /// <summary>
        /// An option qualifier of the incentive, listing the managed options of its subset.
        /// </summary>
        public static void CreateTelerikDropDownList_5<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Collections.Generic.IEnumerable<TItem> __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Object> __arg2, int __seq3, global::System.Object __arg3, int __seq4, TValue __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg5, int __seq6, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg6, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment __arg7)
        {
            // Unlike the yes/no list, this one sets no TextField or ValueField and adds
            // ScrollMode.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Width", __arg0);
            __builder.AddAttribute(__seq1, "Data", __arg1);
            __builder.AddAttribute(__seq2, "OnChange", __arg2);
            // ScrollMode is passed as object and is checked only at runtime.
            __builder.AddAttribute(__seq3, "ScrollMode", __arg3);
            __builder.AddAttribute(__seq4, "Value", __arg4);
            __builder.AddAttribute(__seq5, "ValueChanged", __arg5);
            __builder.AddAttribute(__seq6, "ValueExpression", __arg6);
            __builder.AddAttribute(__seq7, "DropDownListSettings", __arg7);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The measure quantity, from 1 to the opportunity's maximum; the other markup version of
        /// this box also starts with Enabled="false".
        /// </summary>
        public static void CreateTelerikNumericTextBox_6<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6, int __seq7, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg7)
        {
            // Enabled is added first, before Width.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikNumericTextBox<T>>(seq);
            __builder.AddAttribute(__seq0, "Enabled", __arg0);
            __builder.AddAttribute(__seq1, "Width", __arg1);
            // Min and Max are typed T like Value, so the bounds must be of the bound value's own
            // type.
            __builder.AddAttribute(__seq2, "Min", __arg2);
            __builder.AddAttribute(__seq3, "Max", __arg3);
            // An untyped blur callback; the new quantity arrives through ValueChanged.
            __builder.AddAttribute(__seq4, "OnBlur", __arg4);
            __builder.AddAttribute(__seq5, "Value", __arg5);
            __builder.AddAttribute(__seq6, "ValueChanged", __arg6);
            __builder.AddAttribute(__seq7, "ValueExpression", __arg7);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The same quantity box inside the measure wizard step.
        /// </summary>
        public static void CreateTelerikNumericTextBox_11<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Object __arg1, int __seq2, T __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback __arg4, int __seq5, T __arg5, int __seq6, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg6, int __seq7, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg7)
        {
            // The same attributes in the same order as CreateTelerikNumericTextBox_6; only the
            // sequence numbers and arguments the caller passes differ.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikNumericTextBox<T>>(seq);
            __builder.AddAttribute(__seq0, "Enabled", __arg0);
            __builder.AddAttribute(__seq1, "Width", __arg1);
            __builder.AddAttribute(__seq2, "Min", __arg2);
            __builder.AddAttribute(__seq3, "Max", __arg3);
            __builder.AddAttribute(__seq4, "OnBlur", __arg4);
            __builder.AddAttribute(__seq5, "Value", __arg5);
            __builder.AddAttribute(__seq6, "ValueChanged", __arg6);
            __builder.AddAttribute(__seq7, "ValueExpression", __arg7);
            __builder.CloseComponent();
        }
    }
}
