/*
 * Adds Telerik components to a render tree, one static helper per use: each opens the component
 * with its generic arguments, sets its named parameters and closes it. Since TItem and TValue come
 * from the parameter types, a caller gets them from the values it passes; for example, a
 * List<string> Data with a string Value makes a TelerikDropDownList<string, string>. The caller
 * supplies every sequence number, and these must stay the same for the same place from one render
 * to the next so the renderer can match frames. No state is kept between calls.
 */
namespace __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow
{
    #line hidden
    /// <summary>
    /// The Razor helpers that ProjectWorkflow.razor.cs (the process step editor) calls with
    /// positional arguments. Each argument goes to the parameter the same component takes at that
    /// place elsewhere in this class; grid tool bars are GridToolBarTemplate, as in the other
    /// ProjectWorkflow parts.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The step type list; the type can be picked only while the step has no title yet.
        /// </summary>
        public static void CreateTelerikDropDownList_8<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Object> __arg1, int __seq2, global::System.Object __arg2, int __seq3, TValue __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg5)
        {
            // Opens the component at seq, and every attribute added before CloseComponent becomes
            // one of its parameters.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<TItem, TValue>>(seq);
            // RenderTreeBuilder accepts an attribute only right after OpenComponent or another
            // attribute, so all the AddAttribute calls must stay between the open and close calls
            // in this order.
            __builder.AddAttribute(__seq0, "Data", __arg0);
            // OnChange takes an EventCallback<object>, the shape of a handler with an object
            // parameter such as OnStepTypeSelectionChanged, and is set apart from ValueChanged.
            __builder.AddAttribute(__seq1, "OnChange", __arg1);
            // Enabled arrives as object, so its type is not checked here.
            __builder.AddAttribute(__seq2, "Enabled", __arg2);
            // Value, ValueChanged and ValueExpression are the three parameters of two-way binding:
            // the current value, the callback that writes a new one back, and an expression naming
            // the bound member so validation can find the field.
            __builder.AddAttribute(__seq3, "Value", __arg3);
            __builder.AddAttribute(__seq4, "ValueChanged", __arg4);
            __builder.AddAttribute(__seq5, "ValueExpression", __arg5);
            // Closes the frame opened above; without it, later frames would nest inside this
            // component.
            __builder.CloseComponent();
        }

        /// <summary>
        /// The qualifier mappings grid of a select-application step.
        /// </summary>
        public static void CreateTelerikGrid_9<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
            // TItem comes from the Data sequence alone, so passing a List<QualifierMappingDto>
            // makes a TelerikGrid<QualifierMappingDto>.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            // The fragments are passed as values, and the grid runs them when it renders itself,
            // not during this call.
            __builder.AddAttribute(__seq1, "GridToolBarTemplate", __arg1);
            __builder.AddAttribute(__seq2, "GridColumns", __arg2);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The managed inputs grid of a select-application step, with a filter menu.
        /// </summary>
        public static void CreateTelerikGrid_10<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2, int __seq3, global::Microsoft.AspNetCore.Components.RenderFragment __arg3)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikGrid<TItem>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            // FilterMode comes in as object, the only difference from CreateTelerikGrid_9, so
            // whatever the caller passes is set unchecked.
            __builder.AddAttribute(__seq1, "FilterMode", __arg1);
            __builder.AddAttribute(__seq2, "GridToolBarTemplate", __arg2);
            __builder.AddAttribute(__seq3, "GridColumns", __arg3);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The guest access scope of a form step, shown by Key.
        /// </summary>
        public static void CreateTelerikDropDownList_11<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, TValue __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment __arg6)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            // TextField and ValueField are member names of TItem given as strings. With a
            // Dictionary<string, InputAccessDto> as Data, TItem is KeyValuePair<string,
            // InputAccessDto>, so they must be "Key" or "Value".
            __builder.AddAttribute(__seq1, "TextField", __arg1);
            __builder.AddAttribute(__seq2, "ValueField", __arg2);
            __builder.AddAttribute(__seq3, "Value", __arg3);
            __builder.AddAttribute(__seq4, "ValueChanged", __arg4);
            __builder.AddAttribute(__seq5, "ValueExpression", __arg5);
            // DropDownListSettings is a fragment holding the list's nested settings, rendered
            // inside the component.
            __builder.AddAttribute(__seq6, "DropDownListSettings", __arg6);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The firm access scope of a form step, shown by Key.
        /// </summary>
        public static void CreateTelerikDropDownList_12<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, TValue __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment __arg6)
        {
            // Same body as CreateTelerikDropDownList_11; only the sequence numbers the caller
            // passes tell the two apart in the tree.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            __builder.AddAttribute(__seq1, "TextField", __arg1);
            __builder.AddAttribute(__seq2, "ValueField", __arg2);
            __builder.AddAttribute(__seq3, "Value", __arg3);
            __builder.AddAttribute(__seq4, "ValueChanged", __arg4);
            __builder.AddAttribute(__seq5, "ValueExpression", __arg5);
            __builder.AddAttribute(__seq6, "DropDownListSettings", __arg6);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The applications a form step applies to, shown by Name and keyed by ApplicationId.
        /// </summary>
        public static void CreateTelerikMultiSelect_13<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Object> __arg3, int __seq4, global::System.Collections.Generic.List<TValue> __arg4, int __seq5, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.List<TValue>> __arg5, int __seq6, global::System.Linq.Expressions.Expression<global::System.Func<global::System.Collections.Generic.List<TValue>>> __arg6, int __seq7, global::Microsoft.AspNetCore.Components.RenderFragment __arg7)
        {
            // For a multi-select, Value is List<TValue>, so TValue is the element type. A
            // List<string> of application ids makes TValue string, and ValueChanged then takes a
            // List<string>, as OnMultiApplicationValueChanged does.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikMultiSelect<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            __builder.AddAttribute(__seq1, "TextField", __arg1);
            __builder.AddAttribute(__seq2, "ValueField", __arg2);
            // OnChange carries object here too, set beside ValueChanged rather than replacing it.
            __builder.AddAttribute(__seq3, "OnChange", __arg3);
            __builder.AddAttribute(__seq4, "Value", __arg4);
            __builder.AddAttribute(__seq5, "ValueChanged", __arg5);
            __builder.AddAttribute(__seq6, "ValueExpression", __arg6);
            __builder.AddAttribute(__seq7, "MultiSelectSettings", __arg7);
            __builder.CloseComponent();
        }

        /// <summary>
        /// TValue follows Value, so a bool value makes a TelerikCheckBox&lt;bool&gt;; with
        /// ValueExpression present, this is the bound form of the check box.
        /// </summary>
        public static void CreateTelerikCheckBox_14<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg2)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikCheckBox<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Value", __arg0);
            __builder.AddAttribute(__seq1, "ValueChanged", __arg1);
            __builder.AddAttribute(__seq2, "ValueExpression", __arg2);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The core applications whose inputs alone a form step collects.
        /// </summary>
        public static void CreateTelerikMultiSelect_15<TItem, TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::System.Object __arg1, int __seq2, global::System.Object __arg2, int __seq3, global::System.Collections.Generic.List<TValue> __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<global::System.Collections.Generic.List<TValue>> __arg4, int __seq5, global::System.Linq.Expressions.Expression<global::System.Func<global::System.Collections.Generic.List<TValue>>> __arg5, int __seq6, global::Microsoft.AspNetCore.Components.RenderFragment __arg6)
        {
            // Like CreateTelerikMultiSelect_13 but without OnChange, so only ValueChanged reports
            // a new selection.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikMultiSelect<TItem, TValue>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            __builder.AddAttribute(__seq1, "TextField", __arg1);
            __builder.AddAttribute(__seq2, "ValueField", __arg2);
            __builder.AddAttribute(__seq3, "Value", __arg3);
            __builder.AddAttribute(__seq4, "ValueChanged", __arg4);
            __builder.AddAttribute(__seq5, "ValueExpression", __arg5);
            // MultiSelectSettings is a fragment holding the multi-select's nested settings.
            __builder.AddAttribute(__seq6, "MultiSelectSettings", __arg6);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Bound one way with its own change handler, so no value expression.
        /// </summary>
        public static void CreateTelerikCheckBox_16<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
            // An EventCallback<bool> built from a handler taking a bool, such as
            // OnLinkCoreFormCheckboxChanged, fits ValueChanged once TValue is bool.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikCheckBox<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Value", __arg0);
            __builder.AddAttribute(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        /// <summary>
        /// The applications linked to core forms: a header row, then one template per application.
        /// </summary>
        public static void CreateTelerikListView_17<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Collections.Generic.IEnumerable<TItem> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg2)
        {
            // TItem comes from Data, and Template is a RenderFragment<TItem> that the list view
            // renders with each item in turn, while HeaderTemplate gets no item.
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikListView<TItem>>(seq);
            __builder.AddAttribute(__seq0, "Data", __arg0);
            __builder.AddAttribute(__seq1, "HeaderTemplate", __arg1);
            __builder.AddAttribute(__seq2, "Template", __arg2);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Same body as CreateTelerikCheckBox_14; the sequence numbers passed in keep this check
        /// box apart from the others in the tree.
        /// </summary>
        public static void CreateTelerikCheckBox_18<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg2)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikCheckBox<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Value", __arg0);
            __builder.AddAttribute(__seq1, "ValueChanged", __arg1);
            __builder.AddAttribute(__seq2, "ValueExpression", __arg2);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Also the bound form of the check box; it differs from CreateTelerikCheckBox_14 and
        /// CreateTelerikCheckBox_18 only by the sequence numbers the caller passes.
        /// </summary>
        public static void CreateTelerikCheckBox_19<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1, int __seq2, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg2)
        {
            __builder.OpenComponent<global::Telerik.Blazor.Components.TelerikCheckBox<TValue>>(seq);
            __builder.AddAttribute(__seq0, "Value", __arg0);
            __builder.AddAttribute(__seq1, "ValueChanged", __arg1);
            __builder.AddAttribute(__seq2, "ValueExpression", __arg2);
            __builder.CloseComponent();
        }
    }
}
