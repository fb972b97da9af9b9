/*
 * Builds the editor panel for one workflow step as a Blazor render tree of Telerik controls.
 * Rendering runs top to bottom: the title and step-type rows, then a section picked by the exact
 * runtime type of SelectedProcessStep, then the error label and the Save and Cancel buttons. Most
 * controls bind two ways to SelectedProcessStep or to component fields. Each callback has this
 * component as its receiver, so every change re-renders the editor and recomputes all branches
 * from current state. The Form section also reads Channel.Applications and
 * CoreApplicationFormMappings, and the Select Application section reads SelectedManagedInput and
 * IsEditManagedInputModalLoading.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Telerik.Blazor.Components;
using Telerik.DataSource.Extensions;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
    public partial class ProjectWorkflow : ComponentBase
    {
        /// <summary>
        /// Renders the editor for the selected workflow step: shared title and type fields first,
        /// then a section for the step's concrete type, then the error label and the Save and
        /// Cancel buttons. Each field binds straight to SelectedProcessStep, so edits change that
        /// object as the user types.
        /// </summary>
        private void RenderProcessStepEditor(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2)
        {
            // The first integer in each builder call is the sequence number Blazor's diff uses to
            // match frames between renders. Each must stay a fixed literal tied to its place in
            // the code. A new element needs its own unused number, and a number computed at run
            // time, or one shared between two branches, makes the diff pair the wrong frames.
            __builder2.OpenElement(298, "div");
            // "row form-group" puts the label cell and the control cell side by side. The col-3
            // and col-9 cells below fill the twelve Bootstrap grid columns, and the other labelled
            // rows in this editor use the same split, so their labels line up.
            __builder2.AddAttribute(299, "class", "row form-group");
            // Static label text goes in as one pre-built HTML string, which costs a single frame.
            // Markup content is inserted without encoding, so only literal text written here
            // belongs in these strings, never data from the step.
            __builder2.AddMarkupContent(300, "<div class=\"col-3\">\r\n        Display Title\r\n      </div>\r\n      ");
            __builder2.OpenElement(301, "div");
            __builder2.AddAttribute(302, "class", "col-9");
            __builder2.OpenComponent<global::Telerik.Blazor.Components.TelerikTextBox>(303);
            // The title is bound to SelectedProcessStepName, not to
            // SelectedProcessStep.DisplayTitle. The step object only gets the new title through
            // whatever code reads this field later.
            __builder2.AddAttribute(304, "Value", SelectedProcessStepName);
            __builder2.AddAttribute(305, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedProcessStepName = __value, SelectedProcessStepName)));
            // ValueExpression names the member the text box is bound to, so the component can tie
            // validation to SelectedProcessStepName when it sits inside an edit form. It must
            // point at the same member that the ValueChanged lambda above writes.
            __builder2.AddAttribute(306, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => SelectedProcessStepName));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            // Every OpenElement is matched by a CloseElement, here closing the col-9 cell and then
            // the row. Dropping one would nest every later row, and the type sections, inside the
            // title row.
            __builder2.CloseElement();
            // These markup frames hold only line breaks and spaces between elements. They add
            // whitespace between inline content at most and carry no data.
            __builder2.AddMarkupContent(307, "\r\n    ");
            __builder2.OpenElement(308, "div");
            __builder2.AddAttribute(309, "class", "row form-group");
            // The step-type row follows the same label-then-control pattern as the title row. Its
            // dropdown lists AllProcessSteps, and the chosen value lands in
            // SelectedProcessStepType.
            __builder2.AddMarkupContent(310, "<div class=\"col-3\">\r\n        Step Type\r\n      </div>\r\n      ");
            __builder2.OpenElement(311, "div");
            __builder2.AddAttribute(312, "class", "col-9");
            // The chosen type goes to SelectedProcessStepType, and the change is also reported to
            // OnStepTypeSelectionChanged. The Save button's Enabled state depends on this value,
            // so it must stay empty until a type is picked.
            __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikDropDownList_8<string, string>(__builder2, 313, 314, AllProcessSteps, 315, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, OnStepTypeSelectionChanged), 316, string.IsNullOrEmpty(SelectedProcessStep?.DisplayTitle), 317, SelectedProcessStepType, 318, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedProcessStepType = __value, SelectedProcessStepType)), 319, () => SelectedProcessStepType);
            // Both closes end the Step Type cell and row before any type section begins, so the
            // sections below render as siblings of the shared rows rather than inside them.
            __builder2.CloseElement();
            __builder2.CloseElement();

            // This is an exact type comparison, not an "is" test. A subclass of one of these step
            // DTOs matches no branch and gets only the shared fields. When SelectedProcessStep is
            // null, every comparison is false and no type section renders.
            if (SelectedProcessStep?.GetType() == typeof(SelectApplicationStepDto))
            {
                // The Select Application section stacks three blocks that all read the same
                // SelectApplicationStepDto: the qualifier form, the qualifier mappings grid and
                // the managed inputs grid. Both grids are fed straight from the step, so a
                // handler's change to QualifierMappings or ManagedInputs shows on the next render.
                __builder2.OpenElement(320, "div");
                // This block uses form-group without row, so its label sits above its control
                // instead of in a side column as in the shared rows.
                __builder2.AddAttribute(321, "class", "form-group");
                __builder2.AddMarkupContent(322, "<label>Qualifier Form</label>\r\n        ");
                // The qualifier form is rendered by the shared Form component, the same one the
                // Form step uses for its main form further down, with the step's QualifierForm
                // passed as BaseForm.
                __builder2.OpenComponent<global::ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Form>(323);
                // The "as" cast cannot yield null here because the exact type check above has
                // already passed.
                __builder2.AddAttribute(324, "BaseForm", (SelectedProcessStep as SelectApplicationStepDto).QualifierForm);
                // The step's current DisplayTitle is passed, not the edited
                // SelectedProcessStepName, so the form shows the title as it was before this edit.
                __builder2.AddAttribute(325, "DisplayTitle", SelectedProcessStep.DisplayTitle);
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(326, "\r\n      ");
                __builder2.OpenElement(327, "div");
                __builder2.AddAttribute(328, "class", "form-group");
                // The label is static. The grid comes from the helper call that follows, which
                // takes the mappings list, then a toolbar fragment holding the Add Mapping button,
                // then a fragment holding the columns, in that order.
                __builder2.AddMarkupContent(329, "<label>Qualifier Mappings</label>\r\n        ");
                // The grid reads QualifierMappings in place. Adding or removing a mapping through
                // the handlers changes the step directly.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikGrid_9<QualifierMappingDto>(__builder2, 330, 331, (SelectedProcessStep as SelectApplicationStepDto).QualifierMappings, 332, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // AddQualifierMapping is passed as a method group. To fit an overload of
                    // EventCallback.Factory.Create it must take MouseEventArgs or no argument, and
                    // it may return void or Task.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(333);
                    __builder3.AddAttribute(334, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddQualifierMapping)));
                    // TypeCheck only fixes the static type of its argument and returns it
                    // unchanged. Here it boxes the FontIcon value to object, the type of the
                    // button's Icon parameter.
                    __builder3.AddAttribute(335, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Plus));
                    __builder3.AddAttribute(336, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(337, "Add Mapping");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ), 338, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The Expression column has a Template but no Field, so its cell text comes
                    // only from the template code below, not from the grid reading a property.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(339);
                    __builder3.AddAttribute(340, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Expression"));
                    __builder3.AddAttribute(341, "Width", "70%");
                    // Telerik passes each row to a column template as object. The as-casts rely on
                    // this grid being created for QualifierMappingDto, because a row of any other
                    // type would make the cast null and the member access throw.
                    __builder3.AddAttribute(342, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment<Object>)((context) => (__builder4) => {
                        // Long expressions are cut to fit the column. A 100-character expression
                        // shows its first 80 characters plus "...". An expression of exactly 80
                        // characters is also cut, because the test is ">= 80". A null expression
                        // makes the comparison false, and the cell shows nothing.
                        __builder4.AddContent(343, (context as QualifierMappingDto).Expression?.Length >= 80 ? $"{(context as QualifierMappingDto).Expression.Substring(0, 80)}..." : (context as QualifierMappingDto).Expression);
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(344, "\r\n            ");
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(345);
                    __builder3.AddAttribute(346, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Applications"));
                    __builder3.AddAttribute(347, "Width", "30%");
                    // The Applications column turns the stored id list into names. With ids "a1"
                    // and "a2" naming Alpha and Beta, the cell reads "Alpha, Beta". An empty list
                    // gives an empty cell, since string.Join over no items returns an empty
                    // string. The list itself must be non-null, because Select on null throws.
                    __builder3.AddAttribute(348, "Template", (global::Microsoft.AspNetCore.Components.RenderFragment<Object>)((context) => (__builder4) => {
                        // Each application id is turned into a name with Single against
                        // Channel.Applications. An id with no match, or with more than one match,
                        // throws while rendering. Every id in a mapping must therefore exist
                        // exactly once in the channel.
                        __builder4.AddContent(349, string.Join(", ", (context as QualifierMappingDto).Applications.Select(appId => Channel.Applications.Single(x => x.ApplicationId == appId).Name).ToList()));
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(350, "\r\n            ");
                    // Edit and remove each get their own command column, so the two buttons sit in
                    // separate 55px cells at the right of every row.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(351);
                    __builder3.AddAttribute(352, "Title", "");
                    __builder3.AddAttribute(353, "Width", "55px");
                    // The template context is the row, but the button does not read it. The grid
                    // supplies the clicked row through the command arguments instead.
                    __builder3.AddAttribute(354, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Object>)((context) => (__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(355);
                        // The command names only label the buttons. Each button's own OnClick
                        // handler does the work, so renaming a command does not change what it
                        // does.
                        __builder4.AddAttribute(356, "Command", "EditQualifierMapping");
                        __builder4.AddAttribute(357, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Edit));
                        __builder4.AddAttribute(358, "ShowInEdit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                        // OnEditQualifierMappingClick receives GridCommandEventArgs, whose Item
                        // holds the clicked QualifierMappingDto. The handler therefore gets its
                        // row without the template having to pass it along.
                        __builder4.AddAttribute(359, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, OnEditQualifierMappingClick)));
                        __builder4.AddAttribute(360, "Title", "Edit Mapping");
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(361, "\r\n            ");
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(362);
                    __builder3.AddAttribute(363, "Title", "");
                    __builder3.AddAttribute(364, "Width", "55px");
                    __builder3.AddAttribute(365, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Object>)((context) => (__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(366);
                        __builder4.AddAttribute(367, "Command", "RemoveQualifierMapping");
                        __builder4.AddAttribute(368, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Delete));
                        __builder4.AddAttribute(369, "ShowInEdit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                        // OnRemoveQualifierMappingClick gets the clicked row the same way. The
                        // grid shows the removal once that handler changes QualifierMappings and
                        // the component re-renders after the callback.
                        __builder4.AddAttribute(370, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, OnRemoveQualifierMappingClick)));
                        __builder4.AddAttribute(371, "Title", "Remove Mapping");
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseElement();
                __builder2.AddMarkupContent(372, "\r\n      ");
                __builder2.OpenElement(373, "div");
                __builder2.AddAttribute(374, "class", "form-group");
                // The managed inputs grid below is created with GridFilterMode.FilterMenu, which
                // gives its data columns filter menus. Filtering only hides rows on screen and
                // leaves ManagedInputs unchanged.
                __builder2.AddMarkupContent(375, "<label>Managed Application Inputs</label>\r\n        ");
                // The grid gets a sorted view, ordered by application name and then by input name,
                // rather than the list itself. Row order on screen can differ from the order in
                // ManagedInputs, so handlers should find a row by its values, not by its position.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikGrid_10<ManagedInputDto>(__builder2, 376, 377, (SelectedProcessStep as SelectApplicationStepDto).ManagedInputs.OrderBy(x => x.ApplicationName ).ThenBy(x => x.InputName), 378, Telerik.Blazor.GridFilterMode.FilterMenu, 379, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(380);
                    // New managed inputs come in through AddManagedInputs, which takes the click's
                    // MouseEventArgs like AddQualifierMapping. The sorted view is rebuilt on each
                    // render, so added rows appear in name order right away.
                    __builder3.AddAttribute(381, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddManagedInputs)));
                    __builder3.AddAttribute(382, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Plus));
                    __builder3.AddAttribute(383, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.AddContent(384, "Add Managed Inputs");
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ), 385, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(386);
                    __builder3.AddAttribute(387, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Application"));
                    // Field uses nameof, so renaming ApplicationName or InputName on
                    // ManagedInputDto keeps these column bindings and their filters in step
                    // instead of breaking a string at run time.
                    __builder3.AddAttribute(388, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(ManagedInputDto.ApplicationName)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(389, "\r\n            ");
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridColumn>(390);
                    __builder3.AddAttribute(391, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("Input Name"));
                    __builder3.AddAttribute(392, "Field", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(nameof(ManagedInputDto.InputName)));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(393, "\r\n            ");
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(394);
                    __builder3.AddAttribute(395, "Title", "");
                    __builder3.AddAttribute(396, "Width", "55px");
                    // The edit cell has three states. When nothing is loading, the button is
                    // enabled. While loading, the row whose ApplicationId and InputName match
                    // SelectedManagedInput shows a disabled spinner, and every other row shows a
                    // disabled edit icon. During loading, SelectedManagedInput must be set,
                    // because the match reads it with no null check.
                    __builder3.AddAttribute(397, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Object>)((context) => (__builder4) => {
                        // While no edit is loading, every row offers an enabled edit button.
                        if (IsEditManagedInputModalLoading == false)
                        {
                            // This is the idle state, the only one that wires a click handler.
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(398);
                            __builder4.AddAttribute(399, "Command", "EditManagedInput");
                            __builder4.AddAttribute(400, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Edit));
                            __builder4.AddAttribute(401, "ShowInEdit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                            // Only this branch attaches OnEditManagedInputClick. While
                            // IsEditManagedInputModalLoading is true no row has a handler, so a
                            // second edit cannot start until the flag turns false again.
                            __builder4.AddAttribute(402, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, OnEditManagedInputClick)));
                            __builder4.AddAttribute(403, "Title", "Edit Managed Input");
                            __builder4.CloseComponent();
                        }
                        else if (SelectedManagedInput.ApplicationId == (context as ManagedInputDto).ApplicationId &&
                            SelectedManagedInput.InputName == (context as ManagedInputDto).InputName)
                        {
                            // Rows are matched by ApplicationId and InputName rather than by
                            // reference, so the spinner still finds its row when
                            // SelectedManagedInput is a separate object with the same keys.
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(404);
                            __builder4.AddAttribute(405, "Command", "EditManagedInput");
                            // This button has no Icon. Its ChildContent spinner takes the icon's
                            // place, so only the row being loaded looks different.
                            __builder4.AddAttribute(406, "ShowInEdit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                            // The loading row's button is disabled too, so clicking the spinner
                            // does nothing.
                            __builder4.AddAttribute(407, "Enabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                            __builder4.AddAttribute(408, "Title", "Edit Managed Input");
                            __builder4.AddAttribute(409, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                // The spinner-border class with role status draws a spinning ring,
                                // and the inline 1rem size keeps it at icon size so the row height
                                // stays the same while loading.
                                __builder5.AddMarkupContent(410, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align:middle\"></div>");
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        else
                        {
                            // A disabled button is still drawn, rather than nothing, so the column
                            // keeps the same layout during loading.
                            __builder4.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(411);
                            __builder4.AddAttribute(412, "Command", "EditManagedInput");
                            __builder4.AddAttribute(413, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Edit));
                            __builder4.AddAttribute(414, "ShowInEdit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                            __builder4.AddAttribute(415, "Enabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                            __builder4.AddAttribute(416, "Title", "Edit Managed Input");
                            __builder4.CloseComponent();
                        }
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(417, "\r\n            ");
                    // The remove column checks no loading state, so its button stays enabled for
                    // every row even while an edit is loading.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.GridCommandColumn>(418);
                    __builder3.AddAttribute(419, "Title", "");
                    __builder3.AddAttribute(420, "Width", "55px");
                    __builder3.AddAttribute(421, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<Object>)((context) => (__builder4) => {
                        __builder4.OpenComponent<global::Telerik.Blazor.Components.GridCommandButton>(422);
                        __builder4.AddAttribute(423, "Command", "RemoveManagedInput");
                        __builder4.AddAttribute(424, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(FontIcon.Delete));
                        __builder4.AddAttribute(425, "ShowInEdit", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                        // OnRemoveManagedInputClick reads the clicked ManagedInputDto from the
                        // command arguments, which hold the row itself rather than its index in
                        // the sorted view.
                        __builder4.AddAttribute(426, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Telerik.Blazor.Components.GridCommandEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Telerik.Blazor.Components.GridCommandEventArgs>(this, OnRemoveManagedInputClick)));
                        __builder4.AddAttribute(427, "Title", "Remove Managed Input");
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseElement();
            }
            else if (SelectedProcessStep?.GetType() == typeof(CustomerEligibilityStepDto))
            {
            }
            else if (SelectedProcessStep?.GetType() == typeof(FormStepDto))
            {
                // Customer eligibility steps, tested just above, get no section of their own. Form
                // steps get, in order: the two access scopes, an application filter, a bordered
                // core-input block, and finally the main form.
                __builder2.OpenElement(428, "div");
                __builder2.AddAttribute(429, "class", "row form-group");
                // Guest and firm scopes appear as two separate rows, each with its own dropdown
                // over the same scope list.
                __builder2.AddMarkupContent(430, "<div class=\"col-3\">\r\n          Guest Access Scope\r\n        </div>\r\n        ");
                __builder2.OpenElement(431, "div");
                __builder2.AddAttribute(432, "class", "col-9");
                // Guest and firm scopes share the InputAccessScopes dictionary. The entry's Key is
                // shown as text, and its InputAccessDto Value is stored on the step.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikDropDownList_11<KeyValuePair<string, InputAccessDto>, InputAccessDto>(__builder2, 433, 434, InputAccessScopes, 435, "Key", 436, "Value", 437, (SelectedProcessStep as FormStepDto).GuestAccessScope, 438, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.InputAccessDto>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as FormStepDto).GuestAccessScope = __value, (SelectedProcessStep as FormStepDto).GuestAccessScope)), 439, () => (SelectedProcessStep as FormStepDto).GuestAccessScope, 440, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // DropDownListPopupSettings is passed as child content of the list and only
                    // shapes its popup. It draws nothing in the row itself.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.DropDownListPopupSettings>(441);
                    // An auto height lets the short list of scopes open without a scroll bar.
                    __builder3.AddAttribute(442, "Height", "auto");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseElement();
                // Both closes end the guest scope row before the firm scope row opens, keeping
                // each scope on its own line.
                __builder2.CloseElement();
                __builder2.AddMarkupContent(443, "\r\n      ");
                __builder2.OpenElement(444, "div");
                __builder2.AddAttribute(445, "class", "row form-group");
                // The firm row repeats the guest row's layout exactly. Only the bound property
                // differs.
                __builder2.AddMarkupContent(446, "<div class=\"col-3\">\r\n          Firm Access Scope\r\n        </div>\r\n        ");
                __builder2.OpenElement(447, "div");
                __builder2.AddAttribute(448, "class", "col-9");
                // This is the same list as the guest scope, bound to a separate property, so the
                // two scopes can differ.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikDropDownList_12<KeyValuePair<string, InputAccessDto>, InputAccessDto>(__builder2, 449, 450, InputAccessScopes, 451, "Key", 452, "Value", 453, (SelectedProcessStep as FormStepDto).FirmAccessScope, 454, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.InputAccessDto>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as FormStepDto).FirmAccessScope = __value, (SelectedProcessStep as FormStepDto).FirmAccessScope)), 455, () => (SelectedProcessStep as FormStepDto).FirmAccessScope, 456, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.DropDownListPopupSettings>(457);
                    __builder3.AddAttribute(458, "Height", "auto");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(459, "\r\n      ");
                __builder2.OpenElement(460, "div");
                __builder2.AddAttribute(461, "class", "row form-group");
                // The info icon's help text lives in its title attribute, so the browser shows it
                // as a tooltip on hover. The pointer cursor only marks the icon as hoverable.
                __builder2.AddMarkupContent(462, "<div class=\"col-3\">\r\n          Applications (optional) <span class=\"k-icon k-i-info-circle\" title=\"If applications are selected here, the form will apply only to those applications. Otherwise, the form will apply to all channel applications.\" style=\"cursor: pointer;\"></span></div>\r\n        ");
                __builder2.OpenElement(463, "div");
                __builder2.AddAttribute(464, "class", "col-9");
                // An empty selection means the form applies to every channel application, as the
                // tooltip states. An empty list is therefore a valid state, not a missing value.
                // The change is also reported to SelectedFormApplicationsChanged.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikMultiSelect_13<ApplicationVersionDto, string>(__builder2, 465, 466, Channel.Applications, 467, "Name", 468, "ApplicationId", 469, global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, SelectedFormApplicationsChanged), 470, (SelectedProcessStep as FormStepDto).Applications, 471, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<System.String>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as FormStepDto).Applications = __value, (SelectedProcessStep as FormStepDto).Applications)), 472, () => (SelectedProcessStep as FormStepDto).Applications, 473, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Height auto sizes the popup to its items and MaxHeight 200px caps it. A
                    // channel with many applications scrolls inside a 200px popup, while a short
                    // list shows in full.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.MultiSelectPopupSettings>(474);
                    __builder3.AddAttribute(475, "Height", "auto");
                    __builder3.AddAttribute(476, "MaxHeight", "200px");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(477, "\r\n      ");
                // This bordered block groups the core-input settings. Its closing tag comes after
                // the conditional link section below, so any markup added inside that section
                // stays inside the border.
                __builder2.OpenElement(478, "div");
                // The border and padding are inline styles with no class, so the box's look is set
                // here and nowhere else.
                __builder2.AddAttribute(479, "style", "border: 1px solid #ced4da; margin-bottom: 5px; padding: 5px 10px;");
                __builder2.OpenElement(480, "div");
                __builder2.AddAttribute(481, "class", "row form-group");
                // This row and the two after it form the contents of the bordered core-input box.
                __builder2.AddMarkupContent(482, "<div class=\"col-3\">\r\n            Collect Core Application Inputs Only\r\n          </div>\r\n          ");
                __builder2.OpenElement(483, "div");
                __builder2.AddAttribute(484, "class", "col-9");
                // The checkbox writes AssignCollectOnlyCoreApplicationInputs directly. The
                // application list below is shown whether or not this box is checked.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikCheckBox_14<System.Boolean>(__builder2, 485, 486, ((SelectedProcessStep as FormStepDto).AssignCollectOnlyCoreApplicationInputs), 487, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as FormStepDto).AssignCollectOnlyCoreApplicationInputs = __value, (SelectedProcessStep as FormStepDto).AssignCollectOnlyCoreApplicationInputs)), 488, () => (SelectedProcessStep as FormStepDto).AssignCollectOnlyCoreApplicationInputs);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(489, "\r\n        ");
                __builder2.OpenElement(490, "div");
                __builder2.AddAttribute(491, "class", "row form-group");
                // Like the Applications row above, this row uses a title attribute on an info icon
                // to carry its help text.
                __builder2.AddMarkupContent(492, "<div class=\"col-3\">\r\n            Include Core Input Only For Selected Applications (optional) <span class=\"k-icon k-i-info-circle\" title=\"If applications are selected here, the form will collect all non-logic core application inputs for the applications listed. Otherwise, non-logic inputs will be collected for all applications under the channel.\" style=\"cursor: pointer;\"></span></div>\r\n          ");
                __builder2.OpenElement(493, "div");
                __builder2.AddAttribute(494, "class", "col-9");
                // Per the tooltip, an empty list collects non-logic core inputs for every
                // application under the channel.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikMultiSelect_15<ApplicationVersionDto, string>(__builder2, 495, 496, Channel.Applications, 497, "Name", 498, "ApplicationId", 499, (SelectedProcessStep as FormStepDto).CollectOnlyInputCoreApplicationList, 500, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<System.String>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as FormStepDto).CollectOnlyInputCoreApplicationList = __value, (SelectedProcessStep as FormStepDto).CollectOnlyInputCoreApplicationList)), 501, () => (SelectedProcessStep as FormStepDto).CollectOnlyInputCoreApplicationList, 502, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // The popup uses the same auto height with a 200px cap as the Applications
                    // multiselect above.
                    __builder3.OpenComponent<global::Telerik.Blazor.Components.MultiSelectPopupSettings>(503);
                    __builder3.AddAttribute(504, "Height", "auto");
                    __builder3.AddAttribute(505, "MaxHeight", "200px");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(506, "  \r\n        ");
                __builder2.OpenElement(507, "div");
                __builder2.AddAttribute(508, "class", "row form-group");
                // The link row is the last fixed row in the box. The conditional link section
                // follows it, still inside the same border.
                __builder2.AddMarkupContent(509, "<div class=\"col-3\">Link To Core Application Forms</div>\r\n          ");
                __builder2.OpenElement(510, "div");
                __builder2.AddAttribute(511, "class", "col-9");
                // Unlike the other checkboxes, this one has no two-way binding. The value is shown
                // from the step, but changes go only through OnLinkCoreFormCheckboxChanged. The
                // step's flag changes only if that handler sets it, and the section below depends
                // on that flag.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikCheckBox_16<System.Boolean>(__builder2, 512, 513, ((SelectedProcessStep as FormStepDto).LinkToCoreApplicationForms), 514, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<System.Boolean>>(value => OnLinkCoreFormCheckboxChanged(value))));
                // Closing the cell and row here, but not the bordered div, keeps the conditional
                // section that follows inside the box.
                __builder2.CloseElement();
                __builder2.CloseElement();

                // The linked-form controls appear only while the step's link flag is true.
                if ((SelectedProcessStep as FormStepDto).LinkToCoreApplicationForms)
                {
                    // The selector is offered only when at least one channel application has core
                    // input forms. Otherwise a notice replaces it.
                    if (Channel.Applications.Any(x => x.CoreApplicationInputForms.Any()))
                    {
                        // The selector row appears only when the link flag is set and some channel
                        // application has core input forms.
                        __builder2.OpenElement(515, "div");
                        __builder2.AddAttribute(516, "class", "row form-group");
                        __builder2.AddMarkupContent(517, "<div class=\"col-3\">Applications To Link Collect Only Forms</div>\r\n            ");
                        __builder2.OpenElement(518, "div");
                        __builder2.AddAttribute(519, "class", "col-9");
                        // The multiselect works over ApplicationVersionDto items with string
                        // values, so its value is a list of ApplicationId strings.
                        __builder2.OpenComponent<global::Telerik.Blazor.Components.TelerikMultiSelect<ApplicationVersionDto, string>>(520);
                        // The full channel list is offered, sorted by name, including applications
                        // without core input forms.
                        __builder2.AddAttribute(521, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.IEnumerable>(Channel.Applications.OrderBy(x => x.Name)));
                        // The selected ids are rebuilt on each render from
                        // CoreApplicationFormMappings, not stored on the step. A selection change
                        // is visible only after OnMultiApplicationValueChanged updates those
                        // mappings.
                        __builder2.AddAttribute(522, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<System.String>>(CoreApplicationFormMappings.Select(x => x.ApplicationId).ToList()));
                        // ValueChanged delivers the whole new selection, not the change. With
                        // Alpha and Beta selected, adding Gamma sends all three ids, and then
                        // removing Beta sends Alpha and Gamma. OnMultiApplicationValueChanged must
                        // therefore rebuild from the full list.
                        __builder2.AddAttribute(523, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.List<System.String>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<System.String>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<System.Collections.Generic.List<System.String>>>(appIds => OnMultiApplicationValueChanged(appIds)))));
                        // TextField and ValueField name ApplicationVersionDto properties as
                        // strings. The control reads them by name at run time, so a misspelled
                        // name is not caught when the code is built.
                        __builder2.AddAttribute(524, "TextField", "Name");
                        __builder2.AddAttribute(525, "ValueField", "ApplicationId");
                        // The placeholder shows while the selection is empty, which here means
                        // while CoreApplicationFormMappings is empty.
                        __builder2.AddAttribute(526, "Placeholder", "Select one or more applications... ");
                        // AutoClose is off so several applications can be picked without reopening
                        // the popup.
                        __builder2.AddAttribute(527, "AutoClose", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                        __builder2.AddAttribute(528, "MultiSelectSettings", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.OpenComponent<global::Telerik.Blazor.Components.MultiSelectPopupSettings>(529);
                            __builder3.AddAttribute(530, "Height", "auto");
                            __builder3.AddAttribute(531, "MaxHeight", "250px;");
                            __builder3.CloseComponent();
                        }
                        ));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        __builder2.CloseElement();

                        // The per-application form table appears only after at least one
                        // application has been mapped.
                        if (CoreApplicationFormMappings.Any())
                        {
                            // The form table sits in its own full-width row under the selector,
                            // still inside the bordered box.
                            __builder2.OpenElement(532, "div");
                            __builder2.AddAttribute(533, "class", "row form-group");
                            __builder2.OpenElement(534, "div");
                            __builder2.AddAttribute(535, "class", "col-12");
                            // Rows list only the channel applications that have a mapping, sorted
                            // by name. A mapping whose ApplicationId is not in the channel gets no
                            // row.
                            __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikListView_17<ApplicationVersionDto>(__builder2, 536, 537, Channel.Applications.Where(x => CoreApplicationFormMappings.Select(y => y.ApplicationId).Contains(x.ApplicationId)).OrderBy(x => x.Name), 538, (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                                // The header row repeats the two column labels over the list.
                                __builder3.AddMarkupContent(539, "<div class=\"row form-group\" style=\"color: #FFF; background-color: #201747; margin: 0 0 10px 0; padding: 3px;\"><div class=\"col-lg-6 col-sm-12\"><label><strong>Application</strong></label></div>\r\n                      <div class=\"col-lg-6 col-sm-12\"><label><strong>Form</strong></label></div></div>");
                            }
                            ), 540, (global::Microsoft.AspNetCore.Components.RenderFragment<ApplicationVersionDto>)((context) => (__builder3) => {
                                // Each list item is one channel application. Its name sits in the
                                // left half and its form dropdown in the right half on large
                                // screens, and the two stack on small screens.
                                __builder3.OpenElement(541, "div");
                                __builder3.AddAttribute(542, "class", "row form-group");
                                __builder3.OpenElement(543, "div");
                                __builder3.AddAttribute(544, "class", "mt-3 col-lg-6 col-sm-12");
                                __builder3.AddMarkupContent(545, "<label><strong>");
                                // Name and version are both shown, so different versions of the
                                // same application can be told apart.
                                __builder3.AddContent(546, context.Name);
                                // The space between name and version is markup, while Name and
                                // Version are text frames and so are HTML-encoded. An application
                                // named Alpha with version 3 renders as "Alpha 3".
                                __builder3.AddMarkupContent(547, " ");
                                __builder3.AddContent(548, context.Version);
                                __builder3.AddMarkupContent(549, "</strong></label>");
                                __builder3.CloseElement();
                                __builder3.AddMarkupContent(550, "\r\n                        ");
                                __builder3.OpenElement(551, "div");
                                __builder3.AddAttribute(552, "class", "col-lg-6 col-sm-12");
                                // The list's value type is Form, so the selection that
                                // ValueChanged hands to the mapping handler is a Form, paired with
                                // this row's ApplicationId.
                                __builder3.OpenComponent<global::Telerik.Blazor.Components.TelerikDropDownList<ApplicationVersionDto, ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.Form>>(553);
                                // Each row's dropdown is built from that row's application alone.
                                __builder3.AddAttribute(554, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.ApplicationVersionDto>>(new [] { context }));
                                __builder3.AddAttribute(555, "ValueField", "FormId");
                                __builder3.AddAttribute(556, "TextField", "Title");
                                // SingleOrDefault returns null when there is no mapping for this
                                // application. It throws if two mappings share the same
                                // ApplicationId, so mappings must stay unique per application.
                                __builder3.AddAttribute(557, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.Form>(CoreApplicationFormMappings.SingleOrDefault(x => x.ApplicationId == context.ApplicationId)));
                                // The lambda captures this row's ApplicationId, so a change
                                // updates only the mapping for that application.
                                __builder3.AddAttribute(558, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.Form>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.Form>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow.Form>>(form => OnCoreApplicationFormMappingValueChanged(context.ApplicationId, form)))));
                                __builder3.CloseComponent();
                                __builder3.CloseElement();
                                __builder3.CloseElement();
                            }
                            ));
                            // These closes end the table's column and row. Nothing renders for the
                            // table when no mapping exists.
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                        }
                    }
                    else
                    {
                        // This notice is shown in place of the selector when no channel
                        // application has core input forms.
                        __builder2.AddMarkupContent(561, "<div class=\"col-12 text-center\"><strong>No Input Forms Have Been Configured</strong></div>");
                    }
                }

                // This closes the bordered core-input block opened earlier.
                __builder2.CloseElement();
                // After the bordered box closes, the main form follows for every form step.
                __builder2.AddMarkupContent(562, "\r\n      ");
                __builder2.OpenElement(563, "div");
                __builder2.AddAttribute(564, "class", "form-group");
                __builder2.OpenComponent<global::ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Form>(565);
                // The step's main form is rendered for every form step, whether or not core forms
                // are linked.
                __builder2.AddAttribute(566, "BaseForm", (SelectedProcessStep as FormStepDto).Form);
                __builder2.AddAttribute(567, "DisplayTitle", SelectedProcessStep.DisplayTitle);
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }
            else if (SelectedProcessStep?.GetType() == typeof(MeasureBuilderStepDto))
            {
            }
            else if (SelectedProcessStep?.GetType() == typeof(DocumentChecklistStepDto))
            {
            }
            else if (SelectedProcessStep?.GetType() == typeof(ReviewAndSubmitStepDto))
            {
                // The Review and Submit section has three rows, two checkboxes and a text area,
                // and each of them writes straight to the cast step as the user edits.
                __builder2.OpenElement(568, "div");
                __builder2.AddAttribute(569, "class", "row form-group");
                __builder2.AddMarkupContent(570, "<div class=\"col-3\">\r\n          Require Signature\r\n        </div>\r\n        ");
                __builder2.OpenElement(571, "div");
                __builder2.AddAttribute(572, "class", "col-9");
                // The signature and terms checkboxes are independent. The terms text stays
                // editable even when terms are not required.
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikCheckBox_18<System.Boolean>(__builder2, 573, 574, ((SelectedProcessStep as ReviewAndSubmitStepDto).RequireSignature), 575, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as ReviewAndSubmitStepDto).RequireSignature = __value, (SelectedProcessStep as ReviewAndSubmitStepDto).RequireSignature)), 576, () => (SelectedProcessStep as ReviewAndSubmitStepDto).RequireSignature);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(577, "\r\n      ");
                __builder2.OpenElement(578, "div");
                __builder2.AddAttribute(579, "class", "row form-group");
                __builder2.AddMarkupContent(580, "<div class=\"col-3\">\r\n          Require Terms and Conditions\r\n        </div>\r\n        ");
                __builder2.OpenElement(581, "div");
                __builder2.AddAttribute(582, "class", "col-9");
                __Blazor.ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow.ProjectWorkflow.TypeInference.CreateTelerikCheckBox_19<System.Boolean>(__builder2, 583, 584, ((SelectedProcessStep as ReviewAndSubmitStepDto).RequireTermsAndConditions), 585, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as ReviewAndSubmitStepDto).RequireTermsAndConditions = __value, (SelectedProcessStep as ReviewAndSubmitStepDto).RequireTermsAndConditions)), 586, () => (SelectedProcessStep as ReviewAndSubmitStepDto).RequireTermsAndConditions);
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(587, "\r\n      ");
                __builder2.OpenElement(588, "div");
                __builder2.AddAttribute(589, "class", "row form-group");
                __builder2.AddMarkupContent(590, "<div class=\"col-3\">\r\n          Terms and Conditions Content\r\n        </div>\r\n        ");
                __builder2.OpenElement(591, "div");
                __builder2.AddAttribute(592, "class", "col-9");
                // The terms text area is bound two ways, the same way as the title box at the top.
                __builder2.OpenComponent<global::Telerik.Blazor.Components.TelerikTextArea>(593);
                // The terms content is stored as typed, without any length limit or formatting
                // applied in this editor.
                __builder2.AddAttribute(594, "Value", (SelectedProcessStep as ReviewAndSubmitStepDto).TermsAndConditionsContent);
                __builder2.AddAttribute(595, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => (SelectedProcessStep as ReviewAndSubmitStepDto).TermsAndConditionsContent = __value, (SelectedProcessStep as ReviewAndSubmitStepDto).TermsAndConditionsContent)));
                // As with the title box, ValueExpression names the bound member, which the
                // component can use to tie validation to TermsAndConditionsContent.
                __builder2.AddAttribute(596, "ValueExpression", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => (SelectedProcessStep as ReviewAndSubmitStepDto).TermsAndConditionsContent));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
            }

            // The error label appears only when there is a message, so an empty string hides it
            // just as null does.
            if (!string.IsNullOrEmpty(StepEditorErrorMessage))
            {
                // d-block puts the error label on a line of its own, directly above the buttons.
                __builder2.OpenElement(597, "label");
                __builder2.AddAttribute(598, "class", "d-block");
                __builder2.AddAttribute(599, "style", "color: red;");
                // The message is added as a text frame, so it is HTML-encoded and any markup in it
                // shows as plain text.
                __builder2.AddContent(600, StepEditorErrorMessage);
                __builder2.CloseElement();
            }

            // Save and Cancel share one container div, so they render side by side after all the
            // type sections.
            __builder2.OpenElement(601, "div");
            __builder2.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(602);
            // Save calls SaveProcessStep. Because the callback's receiver is this component, the
            // editor re-renders after the handler returns, so a message put into
            // StepEditorErrorMessage shows above the buttons without any further call.
            __builder2.AddAttribute(603, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveProcessStep)));
            // Save is enabled only after a step type has been chosen. The title and the
            // type-specific fields are not checked here, so any further checks are left to
            // SaveProcessStep.
            __builder2.AddAttribute(604, "Enabled", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(!string.IsNullOrEmpty(SelectedProcessStepType)));
            __builder2.AddAttribute(605, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(606, "Save");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(607, "\r\n      ");
            // Cancel is always enabled, unlike Save, so the editor can be closed before any step
            // type is chosen.
            __builder2.OpenComponent<global::Telerik.Blazor.Components.TelerikButton>(608);
            // Cancel only hides the editor. Edits already written into SelectedProcessStep by the
            // bindings above are not undone here.
            __builder2.AddAttribute(609, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Action<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(_ => IsProcessStepEditorVisible = false))));
            __builder2.AddAttribute(610, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(611, "Cancel");
            }
            ));
            __builder2.CloseComponent();
            // This closes the button container, the last element of the editor.
            __builder2.CloseElement();
        }
    }
}
