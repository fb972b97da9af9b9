/*
 * Renders the body of the modal that edits one managed input. The body shows the selected input's
 * application and input names as read-only rows, then a radio choice between direct and lookup
 * mapping, then either one value editor or a grid of value mappings, and finally Save and Cancel
 * buttons. All state is read from and written back to the component's shared fields:
 * SelectedManagedInput, SelectedMappingMode, ApplicationsDetails and
 * IsEditManagedInputModalVisible. Every event callback is created with this component as receiver,
 * so the component re-renders after each handler and the body reflects the edited mappings.
 */
#pragma warning disable 1591

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using Telerik.Blazor.Components;
    using Telerik.Blazor;
    using Telerik.FontIcons;
    using ZENLAVO.LORLATIA.Portal.Pritero.Client;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
    using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
    public partial class ProjectWorkflow : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Writes the modal content into the supplied builder. SelectedManagedInput must be set
        /// before this runs, because its fields are read without null checks.
        /// </summary>
        private void RenderManagedInputModalContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2)
        {
            // The integer passed to each builder call is a render-tree sequence number that Blazor
            // uses to diff renders. Each number is fixed to its call site, so a new element needs
            // a new, unique number and must not take a number that is already used.
            __builder2.OpenElement(1060, "div");
            __builder2.AddAttribute(1061, "class", "form-group row");
            __builder2.AddMarkupContent(1062, "<div class=\"col-2\">\r\n        Application\r\n      </div>\r\n      ");
            __builder2.OpenElement(1063, "div");
            __builder2.AddAttribute(1064, "class", "col-10");
            __builder2.AddContent(1065, SelectedManagedInput.ApplicationName);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(1066, "\r\n    ");
            __builder2.OpenElement(1067, "div");
            __builder2.AddAttribute(1068, "class", "form-group row");
            __builder2.AddMarkupContent(1069, "<div class=\"col-2\">\r\n        Input\r\n      </div>\r\n      ");
            __builder2.OpenElement(1070, "div");
            __builder2.AddAttribute(1071, "class", "col-10");
            __builder2.AddContent(1072, SelectedManagedInput.InputName);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(1073, "\r\n    ");
            __builder2.OpenElement(1074, "div");
            __builder2.AddAttribute(1075, "class", "form-group row");
            __builder2.AddMarkupContent(1076, "<div class=\"col-2\">\r\n        Mapping Mode\r\n      </div>\r\n      ");
            __builder2.OpenElement(1077, "div");
            __builder2.AddAttribute(1078, "class", "col-10");
            // The radio group's items are KeyValuePair entries: the MappingMode key is the bound
            // value and the string value is the label.
            __builder2.OpenComponent<Telerik.Blazor.Components.TelerikRadioGroup<KeyValuePair<MappingMode, string>, MappingMode>>(1079);
            // Direct is labelled with its enum name and Table with "Mapped Lookup", so the lookup
            // mode is shown under a different name than the enum member.
            __builder2.AddAttribute(1080, "Data", new Dictionary<MappingMode, string> { { MappingMode.Direct, MappingMode.Direct.ToString() }, { MappingMode.Table, "Mapped Lookup" } });
            __builder2.AddAttribute(1081, "TextField", "Value");
            __builder2.AddAttribute(1082, "ValueField", "Key");
            __builder2.AddAttribute(1083, "Value", SelectedMappingMode);
            // The binding is one-way. SelectedMappingMode only changes if
            // OnManagedInputValueMappingModeChanged assigns it, and the next render then switches
            // between the single editor and the grid.
            __builder2.AddAttribute(1084, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MappingMode>(this, val => OnManagedInputValueMappingModeChanged(val)));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(1085, "\r\n    ");
            __builder2.OpenElement(1086, "div");
            __builder2.AddAttribute(1087, "class", "form-group");
            // In Direct mode one editor is shown for a single value. Otherwise the full list of
            // value mappings is shown in a grid.
            if (SelectedMappingMode == MappingMode.Direct)
            {
                // Finds the input definition by matching the application's ApplicationId against
                // the ApplicationsDetails keys, then matching the input name within that
                // application's ApplicationInputs. The definition's Type decides which editor is
                // rendered.
                var input = ApplicationsDetails.FirstOrDefault(x => x.Key == SelectedManagedInput.ApplicationId).Value?.ApplicationInputs.FirstOrDefault(x => x.Name == SelectedManagedInput.InputName);

                __builder2.AddMarkupContent(1088, "<div><label>Value</label></div>");
                // Only five Type values get an editor. For any other type, only the "Value" label
                // renders under the form group.
                if (input.Type == InputValueType.Text)
                {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikTextBox>(1089);
                    // With no mappings, FirstOrDefault returns null and the text box receives
                    // null, which shows as empty.
                    __builder2.AddAttribute(1090, "Value", SelectedManagedInput.ValueMappings.FirstOrDefault()?.Value.ToString());
                    __builder2.AddAttribute(1091, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
                                val =>
                                {
                                    // Every direct-mode editor replaces the whole list with
                                    // exactly one mapping whose Expression is bool.TrueString. Any
                                    // mappings built in lookup mode are therefore dropped as soon
                                    // as a direct value is typed or picked.
                                    SelectedManagedInput.ValueMappings.Clear();
                                    SelectedManagedInput.ValueMappings.Add(new ManagedValueMappingDto { Value = val, Expression = bool.TrueString });
                                }));
                    __builder2.CloseComponent();
                }
                else if (input.Type == InputValueType.Number)
                {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikNumericTextBox<decimal>>(1092);
                    // Convert.ToDecimal(null) returns 0, so an input with no mapping yet shows 0
                    // rather than an empty box.
                    __builder2.AddAttribute(1093, "Value", Convert.ToDecimal(SelectedManagedInput.ValueMappings.FirstOrDefault()?.Value));
                    __builder2.AddAttribute(1094, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this,
                                           val =>
                                           {
                                               SelectedManagedInput.ValueMappings.Clear();
                                               SelectedManagedInput.ValueMappings.Add(new ManagedValueMappingDto { Value = val, Expression = bool.TrueString });
                                           }));
                    __builder2.CloseComponent();
                }
                else if (input.Type == InputValueType.Boolean)
                {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikDropDownList<KeyValuePair<bool, string>, bool>>(1095);
                    // The yes/no list binds the bool key and displays the "Yes"/"No" text, so the
                    // stored mapping Value is a real bool, not the label.
                    __builder2.AddAttribute(1096, "Data", new Dictionary<bool, string> { { true, "Yes" }, { false, "No" } });
                    __builder2.AddAttribute(1097, "ValueField", "Key");
                    __builder2.AddAttribute(1098, "TextField", "Value");
                    // Convert.ToBoolean(null) returns false, so an unset boolean input shows "No".
                    __builder2.AddAttribute(1099, "Value", Convert.ToBoolean(SelectedManagedInput.ValueMappings.FirstOrDefault()?.Value));
                    __builder2.AddAttribute(1100, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this,
                                  val =>
                                  {
                                      SelectedManagedInput.ValueMappings.Clear();
                                      SelectedManagedInput.ValueMappings.Add(new ManagedValueMappingDto { Value = val, Expression = bool.TrueString });
                                  }));
                    // BooleanValueDropDownSettings is a component-level settings fragment that the
                    // dropdown receives as its DropDownListSettings parameter.
                    __builder2.AddAttribute(1101, "DropDownListSettings", BooleanValueDropDownSettings);
                    __builder2.CloseComponent();
                }
                else if (input.Type == InputValueType.DateTime)
                {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikDatePicker<global::System.DateTime>>(1104);
                    // Convert.ToDateTime(null) returns DateTime.MinValue, so an input with no
                    // mapping opens the date picker at that minimum date.
                    __builder2.AddAttribute(1105, "Value", Convert.ToDateTime(SelectedManagedInput.ValueMappings.FirstOrDefault()?.Value));
                    __builder2.AddAttribute(1106, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.DateTime>(this,
                                           val =>
                                           {
                                               SelectedManagedInput.ValueMappings.Clear();
                                               SelectedManagedInput.ValueMappings.Add(new ManagedValueMappingDto { Value = val, Expression = bool.TrueString });
                                           }));
                    __builder2.CloseComponent();
                }
                else if (input.Type == InputValueType.Select)
                {
                    __builder2.OpenComponent<Telerik.Blazor.Components.TelerikDropDownList<string, string>>(1107);
                    // The option strings serve as both display text and stored value, so the saved
                    // mapping Value is the exact option string.
                    __builder2.AddAttribute(1108, "Data", input.Options);
                    __builder2.AddAttribute(1109, "Value", SelectedManagedInput.ValueMappings.FirstOrDefault()?.Value.ToString());
                    __builder2.AddAttribute(1110, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
                                  val =>
                                  {
                                      SelectedManagedInput.ValueMappings.Clear();
                                      SelectedManagedInput.ValueMappings.Add(new ManagedValueMappingDto { Value = val, Expression = bool.TrueString });
                                  }));
                    __builder2.AddAttribute(1111, "DropDownListSettings", OptionValueDropDownSettings);
                    __builder2.CloseComponent();
                }
            }
            else
            {
                // The lookup grid lists every mapping of the selected input and offers add, edit,
                // delete and drag-to-reorder actions.
                __builder2.OpenComponent<Telerik.Blazor.Components.TelerikGrid<ManagedValueMappingDto>>(1114);
                // Rows are always shown sorted by ValueMappingId, not by list position. A reorder
                // only becomes visible if OnRowDropHandler changes the ids.
                __builder2.AddAttribute(1115, "Data", SelectedManagedInput.ValueMappings.OrderBy(x => x.ValueMappingId));
                __builder2.AddAttribute(1116, "RowDraggable", true);
                // A dropped row is passed to OnRowDropHandler together with the drop target and
                // position that Telerik supplies in GridRowDropEventArgs.
                __builder2.AddAttribute(1117, "OnRowDrop", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridRowDropEventArgs<ManagedValueMappingDto>>(this,
                              args => OnRowDropHandler(args)));
                __builder2.AddAttribute(1118, "GridSettings", ValueMappingGridSettings);
                // The toolbar holds one button that calls AddManagedInputMapping. Any new mapping
                // appears at the position its ValueMappingId gives it in the sort.
                __builder2.AddAttribute(1121, "GridToolBarTemplate", new Microsoft.AspNetCore.Components.RenderFragment(__builder3 => {
                    __builder3.OpenComponent<Telerik.Blazor.Components.TelerikButton>(1122);
                    __builder3.AddAttribute(1123, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                                          () => AddManagedInputMapping()));
                    __builder3.AddAttribute(1124, "Icon", (object)FontIcon.Plus);
                    __builder3.AddAttribute(1125, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 => {
                        __builder4.AddContent(1126, "Add Managed Input Mapping");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(1127, "GridColumns", new Microsoft.AspNetCore.Components.RenderFragment(__builder3 => {
                    __builder3.OpenComponent<Telerik.Blazor.Components.GridColumn>(1128);
                    __builder3.AddAttribute(1129, "Title", "Value");
                    // Field binds the mapping's Value property, so the column shows whatever
                    // object Value holds, formatted by the grid.
                    __builder3.AddAttribute(1130, "Field", "Value");
                    __builder3.AddAttribute(1131, "Width", "30%");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(1132, "\r\n            ");
                    __builder3.OpenComponent<Telerik.Blazor.Components.GridColumn>(1133);
                    __builder3.AddAttribute(1134, "Title", "Expression");
                    // Long expressions are cut for display only. For example, a 150-character
                    // expression shows its first 98 characters plus "..", which makes 100
                    // characters, while one of exactly 100 characters is shown whole. The row
                    // context arrives as object and is cast to ManagedValueMappingDto.
                    __builder3.AddAttribute(1135, "Template", (Microsoft.AspNetCore.Components.RenderFragment<object>)(
                                                       context => __builder4 => __builder4.AddContent(1136, (context as ManagedValueMappingDto).Expression.Length > 100 ? (context as ManagedValueMappingDto).Expression.Substring(0, 98) + ".." : (context as ManagedValueMappingDto).Expression)
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(1137, "\r\n            ");
                    // Each row gets its own edit button. The row's item is passed to
                    // EditManagedInputMapping through GridCommandEventArgs.
                    __builder3.OpenComponent<Telerik.Blazor.Components.GridCommandColumn>(1138);
                    __builder3.AddAttribute(1139, "Title", "");
                    __builder3.AddAttribute(1140, "Width", "55px");
                    __builder3.AddAttribute(1141, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<object>)(context => __builder4 => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(1142);
                        __builder4.AddAttribute(1143, "Command", "EditMapping");
                        __builder4.AddAttribute(1144, "Icon", (object)FontIcon.Pencil);
                        // ShowInEdit set to false hides the button while its row is in grid edit
                        // mode.
                        __builder4.AddAttribute(1145, "ShowInEdit", false);
                        __builder4.AddAttribute(1146, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this,
                                     args => EditManagedInputMapping(args)));
                        __builder4.AddAttribute(1147, "Title", "Edit Mapping");
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(1148, "\r\n            ");
                    __builder3.OpenComponent<Telerik.Blazor.Components.GridCommandColumn>(1149);
                    __builder3.AddAttribute(1150, "Title", "");
                    __builder3.AddAttribute(1151, "Width", "55px");
                    __builder3.AddAttribute(1152, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<object>)(context => __builder4 => {
                        __builder4.OpenComponent<Telerik.Blazor.Components.GridCommandButton>(1153);
                        // The delete button passes the row through GridCommandEventArgs to
                        // DeleteManagedInputMapping, which decides how the mapping is removed.
                        __builder4.AddAttribute(1154, "Command", "RemoveMapping");
                        __builder4.AddAttribute(1155, "Icon", (object)FontIcon.Trash);
                        __builder4.AddAttribute(1156, "ShowInEdit", false);
                        __builder4.AddAttribute(1157, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this,
                                     args => DeleteManagedInputMapping(args)));
                        __builder4.AddAttribute(1158, "Title", "Delete Mapping");
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
            __builder2.AddMarkupContent(1159, "\r\n    ");
            __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(1160);
            // Save calls SaveManagedInput with the mappings as they stand in SelectedManagedInput.
            // The value editors have already written every change into that object as it was made.
            __builder2.AddAttribute(1161, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                                  () => SaveManagedInput()));
            __builder2.AddAttribute(1162, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
                __builder3.AddContent(1163, "Save");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(1164, "\r\n    ");
            __builder2.OpenComponent<Telerik.Blazor.Components.TelerikButton>(1165);
            __builder2.AddAttribute(1166, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this,
                            a => IsEditManagedInputModalVisible = false));
            __builder2.AddAttribute(1167, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
                __builder3.AddContent(1168, "Cancel");
            }
            ));
            __builder2.CloseComponent();
        }
    }
}
