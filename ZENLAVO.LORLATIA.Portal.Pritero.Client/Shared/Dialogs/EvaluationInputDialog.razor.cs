/*
 * Renders a modal editor for one evaluation input and writes each change straight into the
 * SelectedInput view model, so the input itself has no separate draft. BuildRenderTree always
 * emits the main window, the option-subset edit window, two EquationBuilder windows and a yes/no
 * dialog, and boolean flags decide which of them are visible. BuildAddInputContent fills the main
 * window and picks its sections by comparing SelectedInput.Type with enum member names. Handlers
 * edit the enumeration options, their display order, the replacement mapping for removed options
 * and the ordered expression option subsets; subset edits go through a working copy that only
 * SaveExpressionOptionSubset puts into the input. SaveInput checks the input in a fixed order and,
 * when every check passes, calls RefreshOptions and raises Finished, while the window's close
 * action raises IsVisibleChanged instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Views;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs
{
    /// <summary>
    /// All markup is produced in code through RenderTreeBuilder, so the whole UI lives in
    /// BuildRenderTree and the two content builders it hands to windows as RenderFragments.
    /// </summary>
    public class EvaluationInputDialog : ComponentBase
    {
        #region Parameters

        /// <summary>
        /// The view model being edited. The content builders and most handlers read it without null
        /// checks, so the parent must assign it before any window content renders or any handler
        /// runs.
        /// </summary>
        [Parameter]
        public EvaluationInputViewModel SelectedInput { get; set; }

        /// <summary>
        /// Backing field for IsAddInputVisible; only the property setter writes it.
        /// </summary>
        private bool _isAddInputVisible;

        /// <summary>
        /// Bound to the main window's Visible attribute, and that window's VisibleChanged also
        /// writes back through this setter, so the validator sync below runs whether the parent or
        /// the window changes visibility.
        /// </summary>
        [Parameter]
        public bool IsAddInputVisible
        {
            get { return _isAddInputVisible; }
            // Before visibility changes, a validator whose name is a preconfigured one becomes the
            // current selection. After that the new value is stored.
            set
            {
                // The match is an exact, case-sensitive string comparison against the
                // preconfigured names. When nothing matches, SelectedValidation keeps its previous
                // value. Assigning SelectedValidation also goes through its setter, which swaps
                // the input's Validator for the list entry with that name.
                if (SelectedInput != null && SelectedInput._model.Validator != null && AvailableValidations.Any(x => x == SelectedInput._model.Validator.Name))
                {
                    SelectedValidation = SelectedInput._model.Validator.Name;
                }

                // The stored value is read by the main window's Visible attribute on the next
                // render.
                _isAddInputVisible = value;
            }
        }

        [Parameter]
        public string AddInputTitle { get; set; }

        /// <summary>
        /// Raised only by Close, which SaveInput reaches after all its checks pass; it carries the
        /// same SelectedInput instance that the form has been editing.
        /// </summary>
        [Parameter]
        public EventCallback<EvaluationInputViewModel> Finished { get; set; }

        /// <summary>
        /// Cancel raises this with the value true; the component does not hide its own main window
        /// here, so what happens next is up to the parent.
        /// </summary>
        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        /// <summary>
        /// By default this holds every member name of EvaluationInputTypeDto, in declaration order,
        /// and it feeds the data-type combo box shown while the input has no type yet.
        /// </summary>
        [Parameter]
        public List<string> AllInputTypes { get; set; } = Enum.GetNames(typeof(EvaluationInputTypeDto)).ToList();

        /// <summary>
        /// Names of the other inputs. They are the choices for Prerequisite Inputs and the list
        /// SaveInput checks case-insensitively for name clashes. If the list held this input's own
        /// name, saving would always fail that check. SaveInput calls Any on it, so it must not be
        /// null when saving.
        /// </summary>
        [Parameter]
        public List<string> OtherInputNames { get; set; }

        /// <summary>
        /// The full intellisense list. RefreshIntellisenseItems narrows it to the prerequisite
        /// inputs before either expression window opens; it is never shown unfiltered.
        /// </summary>
        [Parameter]
        public List<IntellisenseItem> IntellisenseItems { get; set; } = new List<IntellisenseItem>();

        /// <summary>
        /// Passed as given to both EquationBuilder windows; this component does not read or change
        /// it.
        /// </summary>
        [Parameter]
        public List<string> StaticItems { get; set; }

        /// <summary>
        /// When true, removing an enumeration option opens the replacement picker and records an
        /// old-to-new mapping in UpdatedEnumValues. When false, the option is removed at once with
        /// no mapping.
        /// </summary>
        [Parameter]
        public bool RequireReplacementForRemovedEnum { get; set; }

        /// <summary>
        /// When true, SaveInput rejects an input whose DefaultValue is null or empty, for every
        /// type.
        /// </summary>
        [Parameter]
        public bool RequireDefaultValue { get; set; }

        /// <summary>
        /// Selects the branch in RefreshIntellisenseItems, and its enum name becomes the prefix in
        /// the compared strings, such as "Application.Name" and "[Application.Parent]".
        /// </summary>
        [Parameter]
        public ChannelScopeTypeDto InputScope { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Shown next to the Save button. SaveInput and AddNewInputEnumValue both clear it first,
        /// so only the latest failure message is visible.
        /// </summary>
        private string AddInputErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Buffer for the "new enumeration option" text box. It is cleared only after an option is
        /// added, so a rejected value stays for the user to correct.
        /// </summary>
        private string NewInputEnumValue { get; set; } = string.Empty;

        /// <summary>
        /// Switches the enumeration area between the add row plus options grid and the replacement
        /// picker. SaveInput refuses to save while it is true.
        /// </summary>
        private bool ShowReplacementSelection { get; set; } = false;

        /// <summary>
        /// Set by RemoveInputEnumValue and read by the replacement label, the replacement handler
        /// and PerformInputEnumRemove. It is not reset after a removal, so it must be assigned
        /// before any of those run again.
        /// </summary>
        private GenericListViewModel EnumOptionToRemove { get; set; }

        /// <summary>
        /// Every option text except the one being removed, rebuilt each time a removal starts.
        /// </summary>
        private List<string> AvailableReplacementItems { get; set; } = new List<string>();
        
        /// <summary>
        /// Reset to empty at the start of each removal. The picker's Save does nothing until the
        /// user chooses a value.
        /// </summary>
        private string SelectedOptionReplacement { get; set; } = string.Empty;

        /// <summary>
        /// False shows the preconfigured-validator combo box; true shows editable name and
        /// regular-expression boxes bound to the input's own Validator.
        /// </summary>
        private bool HasCustomValidation { get; set; }
        
        /// <summary>
        /// Rebuilt on every read from the names in PreconfiguredEvaluationInputValidators, in list
        /// order. Each access returns a new list, so the combo box data and the Any check in the
        /// visibility setter always reflect the current preconfigured list.
        /// </summary>
        private List<string> AvailableValidations
        {
            get
            {
                var items = new List<string>();

                EvaluationInputDto.PreconfiguredEvaluationInputValidators.ForEach(x =>
                {
                    items.Add(x.Name);
                });

                return items;
            }
        }

        private string _selectedValidation = string.Empty;
        /// <summary>
        /// Writes through to the model. A non-empty name replaces SelectedInput's Validator with
        /// the preconfigured entry of that name. An empty name only clears the field and leaves
        /// Validator as it is.
        /// </summary>
        private string SelectedValidation
        {
            get
            {
                return _selectedValidation;
            }
            set
            {
                _selectedValidation = value;

                if (!string.IsNullOrEmpty(value))
                {
                    // First throws InvalidOperationException when no preconfigured validator has
                    // this name, so only names taken from AvailableValidations should be assigned.
                    // After this assignment the input holds the entry from the preconfigured list
                    // itself.
                    SelectedInput._model.Validator = EvaluationInputDto.PreconfiguredEvaluationInputValidators.First(x => x.Name == value);
                }
            }
        }

        /// <summary>
        /// Working copy for the subset edit window and the option-subset expression window. It is a
        /// new instance with the next Index when adding, or a field copy of the clicked row when
        /// editing. The expression window reads its Expression during render, so this must be set
        /// before that window is shown.
        /// </summary>
        private ExpressionOptionSubsetDto ExpressionOptionSubsetToEdit { get; set; }

        /// <summary>
        /// Holds the subset between the trash click and the confirmation result.
        /// OnRemoveExpressionOptionSubsetConfirm sets it back to null on both yes and no.
        /// </summary>
        private ExpressionOptionSubsetDto ExpressionOptionSubsetToRemove { get; set; }

        /// <summary>
        /// Confirmation text built by OnRemoveExpressionOptionSubsetClick, with the expression cut
        /// to 30 characters when it is longer.
        /// </summary>
        private string RemoveExpressionOptionSubsetWindowTextContext { get; set; }

        /// <summary>
        /// Reset to null whenever the subset edit window is opened; the red error label renders
        /// only while it is non-empty.
        /// </summary>
        private string EditExpressionOptionSubsetErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Filtered intellisense entries shared by both EquationBuilder windows.
        /// RefreshIntellisenseItems recomputes them every time either window opens, so changes to
        /// Name or ParentInputs are picked up.
        /// </summary>
        public List<IntellisenseItem> VisibilityExpressionIntellisenseItems { get; set; } = new List<IntellisenseItem>();

        /// <summary>
        /// Set by ShowVisibilityExpressionDialog; cleared by SaveVisibilityExpression, the window's
        /// close action or its VisibleChanged.
        /// </summary>
        private bool IsVisibilityExpressionDialogVisible { get; set; }

        /// <summary>
        /// Opened by the add and edit handlers for expression option subsets. Closing it without
        /// saving leaves SelectedInput.ExpressionOptionSubsets untouched, because only the working
        /// copy was edited.
        /// </summary>
        private bool IsEditExpressionOptionSubsetDialogVisible { get; set; }

        /// <summary>
        /// Passed one way to YesNoDialog with no change callback, so only
        /// OnRemoveExpressionOptionSubsetConfirm turns it off.
        /// </summary>
        private bool IsRemoveExpressionOptionSubsetDialogVisible { get; set; }

        /// <summary>
        /// Set by ShowOptionSubsetExpressionDialog and cleared by SaveOptionSubsetExpression or the
        /// window's close action.
        /// </summary>
        private bool IsOptionSubsetExpressionDialogVisible { get; set; }

        /// <summary>
        /// Tracks the max-height 725px media query; when true, the main window is 450px tall
        /// instead of 640px.
        /// </summary>
        private bool IsHeightSmall { get; set; }

        /// <summary>
        /// Tracks the max-width 1250px media query; when true, label and field columns switch to
        /// col-12 so each label stacks above its field.
        /// </summary>
        private bool IsWidthSmall { get; set; }

        #endregion

        #region Layout

        /// <summary>
        /// Every window and the confirmation dialog are always in the render tree, and visibility
        /// comes only from the flags. Sequence numbers are hard-coded and increasing, as Blazor's
        /// diffing expects, so new frames need unused literal numbers rather than computed ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each media-query callback is created with this component as receiver, so Blazor
            // re-renders the component after the flag changes and the window height and column
            // classes update.
            builder.OpenComponent<TelerikMediaQuery>(0);
            builder.AddAttribute(1, "Media", "(max-height: 725px)");
            builder.AddAttribute(2, "OnChange", EventCallback.Factory.Create<bool>(this, changed => IsHeightSmall = changed));
            builder.CloseComponent();

            builder.OpenComponent<TelerikMediaQuery>(3);
            builder.AddAttribute(4, "Media", "(max-width: 1250px)");
            builder.AddAttribute(5, "OnChange", EventCallback.Factory.Create<bool>(this, changed => IsWidthSmall = changed));
            builder.CloseComponent();

            // Add / edit input window
            builder.OpenComponent<TelerikWindow>(6);
            builder.AddAttribute(7, "Width", "60%");
            builder.AddAttribute(8, "Modal", true);
            // Window height is reevaluated on every render from IsHeightSmall, so a viewport
            // change resizes the open window.
            builder.AddAttribute(9, "Height", IsHeightSmall ? "450px" : "640px");
            builder.AddAttribute(10, "Visible", IsAddInputVisible);
            // Routing through the property setter, rather than the backing field, means the
            // preconfigured-validator sync runs when the window changes its own visibility too.
            builder.AddAttribute(11, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsAddInputVisible = value));
            // AddContent inserts the title as text, so any markup in AddInputTitle is shown
            // literally rather than parsed.
            builder.AddAttribute(12, "WindowTitle", (RenderFragment)(title => title.AddContent(13, AddInputTitle)));
            builder.AddAttribute(14, "WindowContent", (RenderFragment)BuildAddInputContent);
            builder.AddAttribute(15, "WindowActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<WindowAction>(16);
                actions.AddAttribute(17, "Name", "Close");
                // The close action calls Cancel instead of clearing a flag, so the main window
                // stays open until the parent reacts to IsVisibleChanged.
                actions.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // Edit expression option subset window
            builder.OpenComponent<TelerikWindow>(20);
            // No Width or Height is given; the size comes from the window-width CSS class.
            builder.AddAttribute(21, "Modal", true);
            builder.AddAttribute(22, "Class", "window-width");
            builder.AddAttribute(23, "Visible", IsEditExpressionOptionSubsetDialogVisible);
            builder.AddAttribute(24, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsEditExpressionOptionSubsetDialogVisible = value));
            builder.AddAttribute(25, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(26, "<strong>Edit Expression Option Subset</strong>")));
            builder.AddAttribute(27, "WindowContent", (RenderFragment)BuildEditExpressionOptionSubsetContent);
            builder.AddAttribute(28, "WindowActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<WindowAction>(29);
                actions.AddAttribute(30, "Name", "Close");
                // Hiding here discards the working copy in effect, because nothing from it has
                // been written to the input yet.
                actions.AddAttribute(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsEditExpressionOptionSubsetDialogVisible = false));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // Visibility expression window
            builder.OpenComponent<TelerikWindow>(40);
            builder.AddAttribute(41, "Width", "1000px");
            builder.AddAttribute(42, "Height", "800px");
            builder.AddAttribute(43, "Modal", true);
            builder.AddAttribute(44, "Visible", IsVisibilityExpressionDialogVisible);
            builder.AddAttribute(45, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisibilityExpressionDialogVisible = value));
            builder.AddAttribute(46, "WindowTitle", (RenderFragment)(title => title.AddContent(47, "Edit Visibility Expression")));
            builder.AddAttribute(48, "WindowContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EquationBuilder>(49);
                // Reads SelectedInput during render, so the input must be assigned even while this
                // window is hidden.
                content.AddAttribute(50, "Equation", SelectedInput.VisibilityExpression);
                content.AddAttribute(51, "IntellisenseItems", VisibilityExpressionIntellisenseItems);
                content.AddAttribute(52, "StaticItems", StaticItems);
                content.AddAttribute(53, "IntellisenseNeedsRefresh", true);
                content.AddAttribute(54, "Rows", 10);
                content.AddAttribute(55, "Finished", EventCallback.Factory.Create<string>(this, SaveVisibilityExpression));
                content.CloseComponent();
            }));
            builder.AddAttribute(56, "WindowActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<WindowAction>(57);
                actions.AddAttribute(58, "Name", "Close");
                actions.AddAttribute(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsVisibilityExpressionDialogVisible = false));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // Option subset expression window
            builder.OpenComponent<TelerikWindow>(60);
            builder.AddAttribute(61, "Width", "1000px");
            builder.AddAttribute(62, "Height", "800px");
            builder.AddAttribute(63, "Modal", true);
            builder.AddAttribute(64, "Visible", IsOptionSubsetExpressionDialogVisible);
            builder.AddAttribute(65, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsOptionSubsetExpressionDialogVisible = value));
            builder.AddAttribute(66, "WindowTitle", (RenderFragment)(title => title.AddContent(67, "Edit Option Subset Expression")));
            builder.AddAttribute(68, "WindowContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EquationBuilder>(69);
                // ExpressionOptionSubsetToEdit is dereferenced whenever this fragment renders, so
                // it must be set before this window is shown.
                content.AddAttribute(70, "Equation", ExpressionOptionSubsetToEdit.Expression);
                content.AddAttribute(71, "IntellisenseItems", VisibilityExpressionIntellisenseItems);
                content.AddAttribute(72, "StaticItems", StaticItems);
                content.AddAttribute(73, "IntellisenseNeedsRefresh", true);
                content.AddAttribute(74, "Rows", 10);
                content.AddAttribute(75, "Finished", EventCallback.Factory.Create<string>(this, SaveOptionSubsetExpression));
                content.CloseComponent();
            }));
            builder.AddAttribute(76, "WindowActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<WindowAction>(77);
                actions.AddAttribute(78, "Name", "Close");
                actions.AddAttribute(79, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsOptionSubsetExpressionDialogVisible = false));
                actions.CloseComponent();
            }));
            builder.CloseComponent();

            // Finished passes the user's yes or no to OnRemoveExpressionOptionSubsetConfirm, which
            // handles both answers and closes the dialog by clearing its flag.
            builder.OpenComponent<YesNoDialog>(80);
            builder.AddAttribute(81, "Title", "Remove Expression Option Subset");
            builder.AddAttribute(82, "IsVisible", IsRemoveExpressionOptionSubsetDialogVisible);
            builder.AddAttribute(83, "Finished", EventCallback.Factory.Create<bool>(this, OnRemoveExpressionOptionSubsetConfirm));
            builder.AddAttribute(84, "Content", RemoveExpressionOptionSubsetWindowTextContext);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds the form rows in a fixed order. Type-specific rows for enumeration options,
        /// default value, validation, documents and limits appear only when SelectedInput.Type
        /// equals the matching enum member name, and the prerequisite-dependent rows appear only
        /// when ParentInputs is non-empty.
        /// </summary>
        private void BuildAddInputContent(RenderTreeBuilder builder)
        {
            // Name
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "row form-group");
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(104, "<label for=\"NewApplicationInputName\">Name</label>");
            builder.CloseElement();
            builder.OpenElement(105, "div");
            builder.AddAttribute(106, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikTextBox>(107);
            builder.AddAttribute(108, "Width", "100%");
            builder.AddAttribute(109, "Id", "NewApplicationInputName");
            // Value, ValueChanged and ValueExpression form the usual Blazor two-way binding;
            // ValueExpression names the bound property for the component. The other inputs in this
            // builder follow the same three-attribute pattern.
            builder.AddAttribute(110, "Value", SelectedInput.Name);
            builder.AddAttribute(111, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedInput.Name = value));
            builder.AddAttribute(112, "ValueExpression", (Expression<Func<string>>)(() => SelectedInput.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Data type
            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "row form-group");
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(124, "<label for=\"NewProductTypeScope\">Data Type</label>");
            builder.CloseElement();
            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", IsWidthSmall ? "col-12" : "col-10");
            // The type can only be chosen while it is unset, meaning null, empty or the literal
            // "0". Once chosen, it is shown as a read-only label on every later render, so this
            // dialog cannot change the type of an input that already has one.
            if (string.IsNullOrEmpty(SelectedInput.Type) || SelectedInput.Type == "0")
            {
                builder.OpenComponent<TelerikComboBox<string, string>>(127);
                builder.AddAttribute(128, "Width", "300px");
                builder.AddAttribute(129, "Id", "NewProductTypeScope");
                builder.AddAttribute(130, "Data", AllInputTypes);
                // The combo box has no Value attribute, so the selection only flows out through
                // OnSelectedInputTypeChanged, which also sets the Boolean default.
                builder.AddAttribute(131, "ValueChanged", EventCallback.Factory.Create<string>(this, type => OnSelectedInputTypeChanged(type)));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(132, "label");
                builder.AddAttribute(133, "id", "NewProductTypeScope");
                builder.AddContent(134, SelectedInput.Type);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Enumeration options
            if (SelectedInput.Type == EvaluationInputTypeDto.Enum.ToString())
            {
                // While a replacement is pending, the add row is hidden, so no option can be added
                // in the middle of a removal.
                if (!ShowReplacementSelection)
                {
                    builder.OpenElement(140, "div");
                    builder.AddAttribute(141, "class", "row form-group");
                    builder.OpenElement(142, "div");
                    builder.AddAttribute(143, "class", IsWidthSmall ? "col-12" : "col-2");
                    builder.CloseElement();
                    builder.OpenElement(144, "div");
                    builder.AddAttribute(145, "class", IsWidthSmall ? "col-6" : "col-8");
                    builder.OpenComponent<TelerikTextBox>(146);
                    builder.AddAttribute(147, "Width", "100%");
                    builder.AddAttribute(148, "Title", "New Input Enum Value");
                    builder.AddAttribute(149, "Value", NewInputEnumValue);
                    builder.AddAttribute(150, "ValueChanged", EventCallback.Factory.Create<string>(this, value => NewInputEnumValue = value));
                    builder.AddAttribute(151, "ValueExpression", (Expression<Func<string>>)(() => NewInputEnumValue));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.OpenElement(152, "div");
                    builder.AddAttribute(153, "class", IsWidthSmall ? "col-6" : "col-2");
                    builder.OpenComponent<TelerikButton>(154);
                    // AddNewInputEnumValue rejects blank and case-insensitive duplicate values and
                    // reports them through AddInputErrorMessage.
                    builder.AddAttribute(155, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewInputEnumValue));
                    builder.AddAttribute(156, "ChildContent", (RenderFragment)(content => content.AddContent(157, "Add")));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(160, "div");
                builder.AddAttribute(161, "class", "row form-group");
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", IsWidthSmall ? "col-12" : "col-2");
                builder.CloseElement();
                builder.OpenElement(164, "div");
                builder.AddAttribute(165, "class", IsWidthSmall ? "col-12" : "col-10");
                // The picker replaces the grid until the user saves a replacement or cancels.
                if (ShowReplacementSelection)
                {
                    builder.OpenElement(166, "label");
                    builder.AddContent(167, "Select replacement value for '");
                    // EnumOptionToRemove is always assigned in RemoveInputEnumValue before
                    // ShowReplacementSelection becomes true, so it is set when this label renders.
                    builder.AddContent(168, EnumOptionToRemove.ListItem);
                    builder.AddContent(169, "'");
                    builder.CloseElement();

                    builder.OpenComponent<TelerikComboBox<string, string>>(170);
                    builder.AddAttribute(171, "Data", AvailableReplacementItems);
                    builder.AddAttribute(172, "Value", SelectedOptionReplacement);
                    builder.AddAttribute(173, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedOptionReplacement = value));
                    builder.AddAttribute(174, "ValueExpression", (Expression<Func<string>>)(() => SelectedOptionReplacement));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(175);
                    // Save only acts once a replacement has been chosen. Cancel just hides the
                    // picker, keeps the option and leaves EnumOptionToRemove set.
                    builder.AddAttribute(176, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveInputEnumValue_ReplacementSelected));
                    builder.AddAttribute(177, "ChildContent", (RenderFragment)(content => content.AddContent(178, "Save")));
                    builder.CloseComponent();

                    builder.OpenComponent<TelerikButton>(179);
                    builder.AddAttribute(180, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => ShowReplacementSelection = false));
                    builder.AddAttribute(181, "ChildContent", (RenderFragment)(content => content.AddContent(182, "Cancel")));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<TelerikGrid<GenericListViewModel>>(183);
                    // The grid shows the options sorted by DisplayOrder. Row drops are handled by
                    // OnRowDropHandler, which works on positions in the underlying list.
                    builder.AddAttribute(184, "Data", SelectedInput.OptionViewModels.OrderBy(x => x.DisplayOrder));
                    builder.AddAttribute(185, "Height", "300px");
                    builder.AddAttribute(186, "Width", "100%");
                    builder.AddAttribute(187, "Sortable", true);
                    builder.AddAttribute(188, "RowHeight", 60m);
                    builder.AddAttribute(189, "FilterMode", GridFilterMode.FilterMenu);
                    builder.AddAttribute(190, "PageSize", 10);
                    builder.AddAttribute(191, "ScrollMode", GridScrollMode.Virtual);
                    builder.AddAttribute(192, "Resizable", true);
                    builder.AddAttribute(193, "RowDraggable", true);
                    builder.AddAttribute(194, "OnRowDrop", EventCallback.Factory.Create<GridRowDropEventArgs<GenericListViewModel>>(this, args => OnRowDropHandler(args)));
                    builder.AddAttribute(195, "GridSettings", (RenderFragment)(settings =>
                    {
                        settings.OpenComponent<GridRowDraggableSettings>(196);
                        settings.AddAttribute(197, "DragClueField", "ListItem");
                        settings.CloseComponent();
                    }));
                    builder.AddAttribute(198, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(199);
                        columns.AddAttribute(200, "Title", "Value");
                        columns.AddAttribute(201, "Field", "ListItem");
                        columns.AddAttribute(202, "Template", (RenderFragment<object>)(context => cell =>
                        {
                            cell.AddContent(203, (context as GenericListViewModel).ListItem);
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridCommandColumn>(204);
                        columns.AddAttribute(205, "Title", "");
                        columns.AddAttribute(206, "Width", "70px");
                        columns.AddAttribute(207, "ChildContent", (RenderFragment<object>)(context => cell =>
                        {
                            // The option whose text is exactly "Draft" (case-sensitive) gets no
                            // trash button, so it cannot be removed from this grid.
                            if ((context as GenericListViewModel).ListItem != "Draft")
                            {
                                cell.OpenComponent<GridCommandButton>(208);
                                cell.AddAttribute(209, "Command", "RemoveEnumValue");
                                cell.AddAttribute(210, "Icon", FontIcon.Trash);
                                cell.AddAttribute(211, "ShowInEdit", false);
                                cell.AddAttribute(212, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, RemoveInputEnumValue));
                                cell.AddAttribute(213, "Title", "Remove Input Enum");
                                cell.CloseComponent();
                            }
                        }));
                        columns.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // Default value
            builder.OpenElement(220, "div");
            builder.AddAttribute(221, "class", "row form-group");
            builder.OpenElement(222, "div");
            builder.AddAttribute(223, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(224, "<label for=\"defaultValue\">Default Value</label>");
            builder.CloseElement();
            builder.OpenElement(225, "div");
            builder.AddAttribute(226, "class", IsWidthSmall ? "col-12" : "col-10");
            // One default-value editor is chosen by type. Types other than Enum, String, Number,
            // Boolean and Date, such as Document, get an empty cell here.
            if (SelectedInput.Type == EvaluationInputTypeDto.Enum.ToString())
            {
                builder.OpenComponent<TelerikDropDownList<string, string>>(227);
                builder.AddAttribute(228, "Width", "300px");
                // Offers option texts in list order, not DisplayOrder. Removing the option that is
                // the current default, with a replacement, rewrites DefaultValue to the
                // replacement.
                builder.AddAttribute(229, "Data", SelectedInput.OptionViewModels.Select(x => x.ListItem));
                builder.AddAttribute(230, "DefaultText", "Select an option...");
                builder.AddAttribute(231, "Value", SelectedInput.DefaultValue);
                builder.AddAttribute(232, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedInput.DefaultValue = value));
                builder.AddAttribute(233, "ValueExpression", (Expression<Func<string>>)(() => SelectedInput.DefaultValue));
                builder.AddAttribute(234, "DropDownListSettings", (RenderFragment)(settings =>
                {
                    settings.OpenComponent<DropDownListPopupSettings>(235);
                    settings.AddAttribute(236, "Height", "auto");
                    settings.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (SelectedInput.Type == EvaluationInputTypeDto.String.ToString())
            {
                builder.OpenComponent<TelerikTextBox>(237);
                builder.AddAttribute(238, "Width", "100%");
                builder.AddAttribute(239, "Value", SelectedInput.DefaultValue);
                builder.AddAttribute(240, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedInput.DefaultValue = value));
                builder.AddAttribute(241, "ValueExpression", (Expression<Func<string>>)(() => SelectedInput.DefaultValue));
                builder.CloseComponent();
            }
            else if (SelectedInput.Type == EvaluationInputTypeDto.Number.ToString())
            {
                int number;
                builder.OpenComponent<TelerikNumericTextBox<int>>(242);
                // DefaultValue is a string. The numeric box shows its int parse, or 0 when it is
                // null or unparsable; for example "12" shows 12, while "1.5" or "abc" show 0.
                // DefaultValue itself stays unchanged until the user edits the number.
                builder.AddAttribute(243, "Value", int.TryParse(SelectedInput.DefaultValue?.ToString(), out number) ? number : 0);
                // Stores the edited number back as its string form, so 7 becomes "7".
                builder.AddAttribute(244, "ValueChanged", EventCallback.Factory.Create<int>(this, val => UpdateDefaultValue(val.ToString())));
                builder.AddAttribute(245, "Class", "mr-2 mb-2");
                builder.CloseComponent();
            }
            else if (SelectedInput.Type == EvaluationInputTypeDto.Boolean.ToString())
            {
                // No Value is bound, so the list does not reflect the stored default. A selection
                // stores bool.ToString, "True" or "False", the same form
                // OnSelectedInputTypeChanged uses for its initial "False".
                builder.OpenComponent<TelerikDropDownList<BooleanDropDownDataDto, bool>>(246);
                builder.AddAttribute(247, "Width", "100%");
                builder.AddAttribute(248, "Data", new BooleanQualifierDto().Options);
                builder.AddAttribute(249, "TextField", "Text");
                builder.AddAttribute(250, "ValueField", "Value");
                builder.AddAttribute(251, "ValueChanged", EventCallback.Factory.Create<bool>(this, val => UpdateDefaultValue(val.ToString())));
                builder.CloseComponent();
            }
            else if (SelectedInput.Type == EvaluationInputTypeDto.Date.ToString())
            {
                DateTime date;
                builder.OpenComponent<TelerikDatePicker<DateTime>>(252);
                // When DefaultValue does not parse as a date, the picker shows the current UTC
                // time, but nothing is stored until the user picks a date.
                builder.AddAttribute(253, "Value", DateTime.TryParse(SelectedInput.DefaultValue?.ToString(), out date) ? date : DateTime.UtcNow);
                // Stores ToShortDateString, which follows the current culture's short date
                // pattern; Format only controls how the picker displays the value.
                builder.AddAttribute(254, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, val => UpdateDefaultValue(val.ToShortDateString())));
                builder.AddAttribute(255, "Class", "mr-2 mb-2");
                builder.AddAttribute(256, "Format", "MM/dd/yyyy");
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            // Validation
            if (SelectedInput.Type == EvaluationInputTypeDto.String.ToString())
            {
                builder.OpenElement(260, "div");
                builder.AddAttribute(261, "class", "row form-group");
                builder.OpenElement(262, "div");
                builder.AddAttribute(263, "class", IsWidthSmall ? "col-12" : "col-2");
                builder.AddMarkupContent(264, "<label for=\"validationInput\">Validation</label>");
                builder.CloseElement();
                if (HasCustomValidation)
                {
                    builder.OpenElement(265, "div");
                    builder.AddAttribute(266, "class", IsWidthSmall ? "col-12" : "col-2");
                    builder.AddContent(267, "Name");
                    builder.CloseElement();
                    builder.OpenElement(268, "div");
                    builder.AddAttribute(269, "class", IsWidthSmall ? "col-12" : "col-5");
                    builder.OpenComponent<TelerikTextBox>(270);
                    builder.AddAttribute(271, "Width", "100%");
                    // Custom mode reads Validator.Name directly. Both buttons assign a new
                    // EvaluationInputValidatorDto before switching modes, so Validator is non-null
                    // when this renders after a mode switch.
                    builder.AddAttribute(272, "Value", SelectedInput._model.Validator.Name);
                    builder.AddAttribute(273, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedInput._model.Validator.Name = value));
                    builder.AddAttribute(274, "ValueExpression", (Expression<Func<string>>)(() => SelectedInput._model.Validator.Name));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.OpenElement(275, "div");
                    builder.AddAttribute(276, "class", IsWidthSmall ? "col-12" : "col-3");
                    builder.OpenComponent<TelerikButton>(277);
                    builder.AddAttribute(278, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
                    {
                        // Switching back gives the input a blank validator and clears the
                        // selection. Because the SelectedValidation setter ignores empty values,
                        // the blank validator stays until a preconfigured name is chosen.
                        SelectedInput._model.Validator = new EvaluationInputValidatorDto();
                        SelectedValidation = string.Empty;
                        HasCustomValidation = false;
                    }));
                    builder.AddAttribute(279, "ChildContent", (RenderFragment)(content => content.AddContent(280, "Use Preconfigured Validator")));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(281, "div");
                    builder.AddAttribute(282, "class", IsWidthSmall ? "col-12" : "col-5");
                    builder.OpenComponent<TelerikComboBox<string, string>>(283);
                    builder.AddAttribute(284, "Id", "validationInput");
                    // AvailableValidations is rebuilt from the preconfigured list on each render.
                    builder.AddAttribute(285, "Data", AvailableValidations);
                    builder.AddAttribute(286, "Value", SelectedValidation);
                    // Choosing a name goes through the SelectedValidation setter, which replaces
                    // the input's Validator with the preconfigured entry of that name.
                    builder.AddAttribute(287, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedValidation = value));
                    builder.AddAttribute(288, "ValueExpression", (Expression<Func<string>>)(() => SelectedValidation));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.OpenElement(289, "div");
                    builder.AddAttribute(290, "class", IsWidthSmall ? "col-12" : "col-5");
                    builder.OpenComponent<TelerikButton>(291);
                    builder.AddAttribute(292, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
                    {
                        // The fresh instance keeps the name and expression boxes from editing the
                        // object that the SelectedValidation setter took from
                        // PreconfiguredEvaluationInputValidators.
                        SelectedInput._model.Validator = new EvaluationInputValidatorDto();
                        HasCustomValidation = true;
                    }));
                    builder.AddAttribute(293, "ChildContent", (RenderFragment)(content => content.AddContent(294, "Use Custom Validator")));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();

                // The regular-expression row is shown only in custom mode, under the name row.
                if (HasCustomValidation)
                {
                    builder.OpenElement(295, "div");
                    builder.AddAttribute(296, "class", "row form-group");
                    builder.AddMarkupContent(297, "<div class=\"col-2\"></div>");
                    builder.OpenElement(298, "div");
                    builder.AddAttribute(299, "class", IsWidthSmall ? "col-12" : "col-2");
                    builder.AddContent(300, "Validation Expression");
                    builder.CloseElement();
                    builder.OpenElement(301, "div");
                    builder.AddAttribute(302, "class", IsWidthSmall ? "col-12" : "col-8");
                    builder.OpenComponent<TelerikTextBox>(303);
                    builder.AddAttribute(304, "Width", "100%");
                    builder.AddAttribute(305, "Value", SelectedInput._model.Validator.RegularExpression);
                    builder.AddAttribute(306, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedInput._model.Validator.RegularExpression = value));
                    builder.AddAttribute(307, "ValueExpression", (Expression<Func<string>>)(() => SelectedInput._model.Validator.RegularExpression));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            // Documents
            if (SelectedInput.Type == EvaluationInputTypeDto.Document.ToString())
            {
                builder.OpenElement(310, "div");
                builder.AddAttribute(311, "class", "row form-group");
                builder.AddMarkupContent(312, "<div class=\"col-2\"></div>");
                builder.OpenElement(313, "div");
                builder.AddAttribute(314, "class", IsWidthSmall ? "col-12" : "col-3");
                builder.AddContent(315, "Max Number of Documents");
                builder.CloseElement();
                builder.OpenElement(316, "div");
                builder.AddAttribute(317, "class", IsWidthSmall ? "col-12" : "col-7");
                builder.OpenComponent<TelerikNumericTextBox<int>>(318);
                builder.AddAttribute(319, "Arrows", false);
                builder.AddAttribute(320, "Min", 1);
                builder.AddAttribute(321, "Value", SelectedInput._model.MaxNumberOfDocuments);
                builder.AddAttribute(322, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectedInput._model.MaxNumberOfDocuments = value));
                builder.AddAttribute(323, "ValueExpression", (Expression<Func<int>>)(() => SelectedInput._model.MaxNumberOfDocuments));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Number limits
            if (SelectedInput.Type == EvaluationInputTypeDto.Number.ToString())
            {
                builder.OpenElement(330, "div");
                builder.AddAttribute(331, "class", "row form-group");
                builder.AddMarkupContent(332, "<div class=\"col-2\"></div>");
                builder.OpenElement(333, "div");
                builder.AddAttribute(334, "class", IsWidthSmall ? "col-12" : "col-3");
                builder.OpenComponent<TelerikCheckBox<bool>>(335);
                builder.AddAttribute(336, "Value", SelectedInput.HasMin);
                builder.AddAttribute(337, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.HasMin = value));
                builder.AddAttribute(338, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.HasMin));
                builder.CloseComponent();
                builder.AddMarkupContent(339, "<label>Has Min Value</label>");
                builder.CloseElement();
                // The minimum box renders only while HasMin is true.
                if (SelectedInput.HasMin)
                {
                    builder.OpenElement(340, "div");
                    builder.AddAttribute(341, "class", IsWidthSmall ? "col-12" : "col-7");
                    builder.OpenComponent<TelerikNumericTextBox<decimal>>(342);
                    builder.AddAttribute(343, "Width", "100%");
                    builder.AddAttribute(344, "Value", SelectedInput.NumberInputMin);
                    builder.AddAttribute(345, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => SelectedInput.NumberInputMin = value));
                    builder.AddAttribute(346, "ValueExpression", (Expression<Func<decimal>>)(() => SelectedInput.NumberInputMin));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(350, "div");
                builder.AddAttribute(351, "class", "row form-group");
                builder.AddMarkupContent(352, "<div class=\"col-2\"></div>");
                builder.OpenElement(353, "div");
                builder.AddAttribute(354, "class", IsWidthSmall ? "col-12" : "col-3");
                builder.OpenComponent<TelerikCheckBox<bool>>(355);
                builder.AddAttribute(356, "Value", SelectedInput.HasMax);
                builder.AddAttribute(357, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.HasMax = value));
                builder.AddAttribute(358, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.HasMax));
                builder.CloseComponent();
                builder.AddMarkupContent(359, "<label>Has Max Value</label>");
                builder.CloseElement();
                // The maximum box renders only while HasMax is true.
                if (SelectedInput.HasMax)
                {
                    builder.OpenElement(360, "div");
                    builder.AddAttribute(361, "class", IsWidthSmall ? "col-12" : "col-7");
                    builder.OpenComponent<TelerikNumericTextBox<decimal>>(362);
                    builder.AddAttribute(363, "Width", "100%");
                    builder.AddAttribute(364, "Value", SelectedInput.NumberInputMax);
                    builder.AddAttribute(365, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => SelectedInput.NumberInputMax = value));
                    builder.AddAttribute(366, "ValueExpression", (Expression<Func<decimal>>)(() => SelectedInput.NumberInputMax));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // Date limits
            if (SelectedInput.Type == EvaluationInputTypeDto.Date.ToString())
            {
                builder.OpenElement(370, "div");
                builder.AddAttribute(371, "class", "row form-group");
                builder.AddMarkupContent(372, "<div class=\"col-2\"></div>");
                builder.OpenElement(373, "div");
                builder.AddAttribute(374, "class", IsWidthSmall ? "col-12" : "col-3");
                builder.OpenComponent<TelerikCheckBox<bool>>(375);
                builder.AddAttribute(376, "Value", SelectedInput.HasMin);
                builder.AddAttribute(377, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.HasMin = value));
                builder.AddAttribute(378, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.HasMin));
                builder.CloseComponent();
                builder.AddMarkupContent(379, "<label>Has Min Value</label>");
                builder.CloseElement();
                if (SelectedInput.HasMin)
                {
                    // When the minimum is the current date, the fixed-date picker is hidden but
                    // DateInputMin keeps whatever it held.
                    if (!SelectedInput.DateInputMinIsCurrentDate)
                    {
                        builder.OpenElement(380, "div");
                        builder.AddAttribute(381, "class", IsWidthSmall ? "col-12" : "col-4");
                        builder.OpenComponent<TelerikDatePicker<DateTime>>(382);
                        builder.AddAttribute(383, "Width", "100%");
                        builder.AddAttribute(384, "Format", "MM/dd/yyyy");
                        builder.AddAttribute(385, "Value", SelectedInput.DateInputMin);
                        builder.AddAttribute(386, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedInput.DateInputMin = value));
                        builder.AddAttribute(387, "ValueExpression", (Expression<Func<DateTime>>)(() => SelectedInput.DateInputMin));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.OpenElement(388, "div");
                    builder.AddAttribute(389, "class", IsWidthSmall ? "col-12" : "col-3");
                    builder.OpenComponent<TelerikCheckBox<bool>>(390);
                    builder.AddAttribute(391, "Value", SelectedInput.DateInputMinIsCurrentDate);
                    builder.AddAttribute(392, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.DateInputMinIsCurrentDate = value));
                    builder.AddAttribute(393, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.DateInputMinIsCurrentDate));
                    builder.CloseComponent();
                    builder.AddMarkupContent(394, "<label>Min Value Is Current Date</label>");
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(400, "div");
                builder.AddAttribute(401, "class", "row form-group");
                builder.AddMarkupContent(402, "<div class=\"col-2\"></div>");
                builder.OpenElement(403, "div");
                builder.AddAttribute(404, "class", IsWidthSmall ? "col-12" : "col-3");
                builder.OpenComponent<TelerikCheckBox<bool>>(405);
                builder.AddAttribute(406, "Value", SelectedInput.HasMax);
                builder.AddAttribute(407, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.HasMax = value));
                builder.AddAttribute(408, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.HasMax));
                builder.CloseComponent();
                builder.AddMarkupContent(409, "<label>Has Max Value</label>");
                builder.CloseElement();
                if (SelectedInput.HasMax)
                {
                    // Same rule for the maximum: checking "is current date" hides the fixed date
                    // without clearing DateInputMax.
                    if (!SelectedInput.DateInputMaxIsCurrentDate)
                    {
                        builder.OpenElement(410, "div");
                        builder.AddAttribute(411, "class", IsWidthSmall ? "col-12" : "col-4");
                        builder.OpenComponent<TelerikDatePicker<DateTime>>(412);
                        builder.AddAttribute(413, "Width", "100%");
                        builder.AddAttribute(414, "Format", "MM/dd/yyyy");
                        builder.AddAttribute(415, "Value", SelectedInput.DateInputMax);
                        builder.AddAttribute(416, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => SelectedInput.DateInputMax = value));
                        builder.AddAttribute(417, "ValueExpression", (Expression<Func<DateTime>>)(() => SelectedInput.DateInputMax));
                        builder.CloseComponent();
                        builder.CloseElement();
                    }
                    builder.OpenElement(418, "div");
                    builder.AddAttribute(419, "class", IsWidthSmall ? "col-12" : "col-3");
                    builder.OpenComponent<TelerikCheckBox<bool>>(420);
                    builder.AddAttribute(421, "Value", SelectedInput.DateInputMaxIsCurrentDate);
                    builder.AddAttribute(422, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.DateInputMaxIsCurrentDate = value));
                    builder.AddAttribute(423, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.DateInputMaxIsCurrentDate));
                    builder.CloseComponent();
                    builder.AddMarkupContent(424, "<label>Max Value Is Current Date</label>");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // Prerequisite inputs
            builder.OpenElement(430, "div");
            builder.AddAttribute(431, "class", "row form-group");
            builder.OpenElement(432, "div");
            builder.AddAttribute(433, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.OpenElement(434, "label");
            builder.AddAttribute(435, "for", "ParentInputs");
            builder.AddContent(436, "Prerequisite Inputs");
            builder.OpenElement(437, "span");
            builder.AddAttribute(438, "title", "Other inputs whose values this input can use to determine its visibility and/or list of available enumeration options.");
            builder.OpenElement(439, "TelerikIcon");
            builder.AddAttribute(440, "Icon", "question");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(441, "div");
            builder.AddAttribute(442, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikMultiSelect<string, string>>(443);
            builder.AddAttribute(444, "Id", "ParentInputs");
            builder.AddAttribute(445, "Data", OtherInputNames);
            builder.AddAttribute(446, "TextField", "Text");
            builder.AddAttribute(447, "ValueField", "Value");
            builder.AddAttribute(448, "Value", SelectedInput.ParentInputs);
            builder.AddAttribute(449, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => SelectedInput.ParentInputs = value));
            builder.AddAttribute(450, "ValueExpression", (Expression<Func<List<string>>>)(() => SelectedInput.ParentInputs));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // ParentInputs must be non-null. When it is empty, the visibility expression and
            // option subsets are hidden, but any values they already hold are kept on the input.
            if (SelectedInput.ParentInputs.Any())
            {
                // Visibility expression
                builder.OpenElement(460, "div");
                builder.AddAttribute(461, "class", "form-group row");
                builder.OpenElement(462, "div");
                builder.AddAttribute(463, "class", IsWidthSmall ? "col-12" : "col-2");
                builder.AddContent(464, "Visibility Expression");
                builder.OpenElement(465, "span");
                builder.AddAttribute(466, "title", "Utilizes the prerequisite inputs. If expression is empty or evaluates to true, this input will be visible. If expression evaluates to false, this input will not be visible.");
                builder.OpenElement(467, "TelerikIcon");
                builder.AddAttribute(468, "Icon", "question");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // A non-empty expression is shown as text with the edit button on the right; an
                // empty one gets only the edit button. Both buttons open the same window.
                if (!string.IsNullOrEmpty(SelectedInput.VisibilityExpression))
                {
                    builder.OpenElement(469, "div");
                    builder.AddAttribute(470, "class", IsWidthSmall ? "col-12" : "col-8");
                    builder.AddContent(471, SelectedInput.VisibilityExpression);
                    builder.CloseElement();
                    builder.OpenElement(472, "div");
                    builder.AddAttribute(473, "class", "col-2 text-right");
                    builder.OpenComponent<TelerikButton>(474);
                    builder.AddAttribute(475, "Icon", FontIcon.Pencil);
                    builder.AddAttribute(476, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowVisibilityExpressionDialog));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(477, "div");
                    builder.AddAttribute(478, "class", "col-2 text-left");
                    builder.OpenComponent<TelerikButton>(479);
                    builder.AddAttribute(480, "Icon", FontIcon.Pencil);
                    builder.AddAttribute(481, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowVisibilityExpressionDialog));
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();

                // Expression option subsets
                if (SelectedInput.Type == ApplicationInputValueTypeDto.Enum.ToString())
                {
                    builder.OpenComponent<TelerikGrid<ExpressionOptionSubsetDto>>(490);
                    // Rows appear in list order. The up, down, remove and save handlers keep that
                    // order in line with each subset's 1-based Index through
                    // RefreshExpressionOptionSubsets.
                    builder.AddAttribute(491, "Data", SelectedInput.ExpressionOptionSubsets);
                    builder.AddAttribute(492, "Class", "form-group");
                    builder.AddAttribute(493, "GridToolBarTemplate", (RenderFragment)(toolbar =>
                    {
                        toolbar.OpenComponent<TelerikButton>(494);
                        toolbar.AddAttribute(495, "Icon", FontIcon.Plus);
                        toolbar.AddAttribute(496, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddExpressionOptionSubsetClick));
                        toolbar.AddAttribute(497, "ChildContent", (RenderFragment)(content => content.AddContent(498, "Add Expression Options Subset")));
                        toolbar.CloseComponent();
                        toolbar.AddMarkupContent(499, "<span class=\"k-toolbar-spacer\"></span>");
                        toolbar.OpenElement(500, "span");
                        toolbar.AddAttribute(501, "class", "justify");
                        toolbar.AddAttribute(502, "title", "Subsets of the input's enumeration options list. The first option subset whose expression evaluates to true will have its options list displayed. Subsets are evaluated in the order in which they appear here. Use the up & down arrows to move a subset up & down the list. If there are no subsets or none whose expression evaluates to true, this input's full options list will be displayed.");
                        toolbar.OpenComponent<TelerikFontIcon>(503);
                        toolbar.AddAttribute(504, "Icon", (FontIcon?)FontIcon.QuestionCircle);
                        toolbar.CloseComponent();
                        toolbar.CloseElement();
                    }));
                    builder.AddAttribute(505, "GridColumns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<GridColumn>(506);
                        columns.AddAttribute(507, "Field", "Expression");
                        columns.AddAttribute(508, "Title", "Expression");
                        columns.AddAttribute(509, "Width", "40%");
                        columns.AddAttribute(510, "Template", (RenderFragment<object>)(optionSubset => cell =>
                        {
                            cell.OpenElement(511, "span");
                            cell.AddContent(512, (optionSubset as ExpressionOptionSubsetDto).Expression);
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridColumn>(513);
                        columns.AddAttribute(514, "Field", "OptionSubset");
                        columns.AddAttribute(515, "Title", "Options");
                        columns.AddAttribute(516, "Width", "40%");
                        columns.AddAttribute(517, "Template", (RenderFragment<object>)(optionSubset => cell =>
                        {
                            cell.OpenElement(518, "span");
                            // Option lists are joined with ", ", so ["A", "B"] shows as "A, B".
                            cell.AddContent(519, string.Join(", ", (optionSubset as ExpressionOptionSubsetDto).OptionSubset));
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridCommandColumn>(520);
                        columns.AddAttribute(521, "Title", "");
                        columns.AddAttribute(522, "Width", "65px");
                        columns.AddAttribute(523, "ChildContent", (RenderFragment<object>)(context => cell =>
                        {
                            cell.OpenComponent<GridCommandButton>(524);
                            // The up and down buttons sit in separate command columns; each swaps
                            // Index with the neighbour and then re-sorts the list.
                            cell.AddAttribute(525, "Command", "MoveExpressionOptionSubsetUp");
                            cell.AddAttribute(526, "Icon", FontIcon.ArrowUp);
                            cell.AddAttribute(527, "ShowInEdit", false);
                            cell.AddAttribute(528, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnExpressionOptionSubsetUpClick));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridCommandColumn>(530);
                        columns.AddAttribute(531, "Title", "");
                        columns.AddAttribute(532, "Width", "65px");
                        columns.AddAttribute(533, "ChildContent", (RenderFragment<object>)(context => cell =>
                        {
                            cell.OpenComponent<GridCommandButton>(534);
                            cell.AddAttribute(535, "Command", "MoveExpressionOptionSubsetDown");
                            cell.AddAttribute(536, "Icon", FontIcon.ArrowDown);
                            cell.AddAttribute(537, "ShowInEdit", false);
                            cell.AddAttribute(538, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnExpressionOptionSubsetDownClick));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridCommandColumn>(540);
                        columns.AddAttribute(541, "Title", "");
                        columns.AddAttribute(542, "Width", "65px");
                        columns.AddAttribute(543, "ChildContent", (RenderFragment<object>)(context => cell =>
                        {
                            cell.OpenComponent<GridCommandButton>(544);
                            // Editing opens the subset edit window on a field copy of this row, so
                            // the grid row is unchanged until Save.
                            cell.AddAttribute(545, "Command", "EditExpressionOptionSubset");
                            cell.AddAttribute(546, "Icon", FontIcon.Pencil);
                            cell.AddAttribute(547, "ShowInEdit", false);
                            cell.AddAttribute(548, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnEditExpressionOptionSubsetClick));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<GridCommandColumn>(550);
                        columns.AddAttribute(551, "Title", "");
                        columns.AddAttribute(552, "Width", "65px");
                        columns.AddAttribute(553, "ChildContent", (RenderFragment<object>)(context => cell =>
                        {
                            cell.OpenComponent<GridCommandButton>(554);
                            // Removal asks for confirmation only when the subset has a non-empty
                            // expression.
                            cell.AddAttribute(555, "Command", "RemoveExpressionOptionSubset");
                            cell.AddAttribute(556, "Icon", FontIcon.Trash);
                            cell.AddAttribute(557, "ShowInEdit", false);
                            cell.AddAttribute(558, "OnClick", EventCallback.Factory.Create<GridCommandEventArgs>(this, OnRemoveExpressionOptionSubsetClick));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }

            // Required
            builder.OpenElement(560, "div");
            builder.AddAttribute(561, "class", "row form-group");
            builder.OpenElement(562, "div");
            builder.AddAttribute(563, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(564, "<label for=\"required\">Required</label>");
            builder.CloseElement();
            builder.OpenElement(565, "div");
            builder.AddAttribute(566, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikCheckBox<bool>>(567);
            builder.AddAttribute(568, "Id", "required");
            builder.AddAttribute(569, "Value", SelectedInput.Required);
            builder.AddAttribute(570, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.Required = value));
            builder.AddAttribute(571, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.Required));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Hide view from user
            builder.OpenElement(580, "div");
            builder.AddAttribute(581, "class", "row form-group");
            builder.OpenElement(582, "div");
            builder.AddAttribute(583, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(584, "<label for=\"hideView\">Hide View From User</label>");
            builder.CloseElement();
            builder.OpenElement(585, "div");
            builder.AddAttribute(586, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikCheckBox<bool>>(587);
            builder.AddAttribute(588, "Id", "hideView");
            builder.AddAttribute(589, "Value", SelectedInput.HideViewFromUser);
            builder.AddAttribute(590, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.HideViewFromUser = value));
            builder.AddAttribute(591, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.HideViewFromUser));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Hide edit from user
            builder.OpenElement(600, "div");
            builder.AddAttribute(601, "class", "row form-group");
            builder.OpenElement(602, "div");
            builder.AddAttribute(603, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(604, "<label for=\"hideEdit\">Hide Edit From User</label>");
            builder.CloseElement();
            builder.OpenElement(605, "div");
            builder.AddAttribute(606, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikCheckBox<bool>>(607);
            builder.AddAttribute(608, "Id", "hideEdit");
            builder.AddAttribute(609, "Value", SelectedInput.HideEditFromUser);
            builder.AddAttribute(610, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.HideEditFromUser = value));
            builder.AddAttribute(611, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.HideEditFromUser));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Show help content
            builder.OpenElement(620, "div");
            builder.AddAttribute(621, "class", "row form-group");
            builder.OpenElement(622, "div");
            builder.AddAttribute(623, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(624, "<label for=\"helpContent\">Show Help Content</label>");
            builder.CloseElement();
            builder.OpenElement(625, "div");
            builder.AddAttribute(626, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.OpenComponent<TelerikCheckBox<bool>>(627);
            builder.AddAttribute(628, "Id", "helpContent");
            builder.AddAttribute(629, "Value", SelectedInput.ShowHelpContent);
            builder.AddAttribute(630, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => SelectedInput.ShowHelpContent = value));
            builder.AddAttribute(631, "ValueExpression", (Expression<Func<bool>>)(() => SelectedInput.ShowHelpContent));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Help content HTML
            builder.OpenElement(640, "div");
            builder.AddAttribute(641, "class", "row form-group");
            builder.OpenElement(642, "div");
            builder.AddAttribute(643, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddMarkupContent(644, "<label for=\"htmlContent\">Help Content HTML</label>");
            builder.CloseElement();
            builder.OpenElement(645, "div");
            builder.AddAttribute(646, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.OpenComponent<TelerikTextArea>(647);
            builder.AddAttribute(648, "Id", "htmlContent");
            builder.AddAttribute(649, "AutoSize", true);
            builder.AddAttribute(650, "Width", "100%");
            builder.AddAttribute(651, "Value", SelectedInput.HelpContentHTML);
            builder.AddAttribute(652, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SelectedInput.HelpContentHTML = value));
            builder.AddAttribute(653, "ValueExpression", (Expression<Func<string>>)(() => SelectedInput.HelpContentHTML));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Save
            builder.OpenElement(660, "div");
            builder.AddAttribute(661, "class", "row form-group");
            builder.OpenElement(662, "div");
            builder.AddAttribute(663, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.OpenComponent<TelerikButton>(664);
            // SaveInput writes its first failed check into AddInputErrorMessage, which renders in
            // the column beside the button.
            builder.AddAttribute(665, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveInput));
            builder.AddAttribute(666, "ChildContent", (RenderFragment)(content => content.AddContent(667, "Save")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(668, "div");
            builder.AddAttribute(669, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.AddContent(670, AddInputErrorMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows the working copy's expression as read-only text with a button that opens the
        /// expression window, plus a multiselect of the input's options for the subset. Save and
        /// Cancel decide whether the copy reaches SelectedInput.
        /// </summary>
        private void BuildEditExpressionOptionSubsetContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(700, "div");
            builder.AddAttribute(701, "class", "form-group row");
            builder.OpenElement(702, "div");
            builder.AddAttribute(703, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddContent(704, "Expression:");
            builder.CloseElement();
            // Same layout rule as the visibility row: text plus a right-aligned button when the
            // expression is set, otherwise only the button.
            if (!string.IsNullOrEmpty(ExpressionOptionSubsetToEdit.Expression))
            {
                builder.OpenElement(705, "div");
                builder.AddAttribute(706, "class", IsWidthSmall ? "col-12" : "col-8");
                builder.AddContent(707, ExpressionOptionSubsetToEdit.Expression);
                builder.CloseElement();
                builder.OpenElement(708, "div");
                builder.AddAttribute(709, "class", "col-2 text-right");
                builder.OpenComponent<TelerikButton>(710);
                builder.AddAttribute(711, "Icon", FontIcon.Pencil);
                builder.AddAttribute(712, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowOptionSubsetExpressionDialog));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(713, "div");
                builder.AddAttribute(714, "class", "col-2 text-left");
                builder.OpenComponent<TelerikButton>(715);
                builder.AddAttribute(716, "Icon", FontIcon.Pencil);
                builder.AddAttribute(717, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowOptionSubsetExpressionDialog));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(720, "div");
            builder.AddAttribute(721, "class", "row form-group");
            builder.OpenElement(722, "div");
            builder.AddAttribute(723, "class", IsWidthSmall ? "col-12" : "col-2");
            builder.AddContent(724, "Options:");
            builder.CloseElement();
            builder.OpenElement(725, "div");
            builder.AddAttribute(726, "class", IsWidthSmall ? "col-12" : "col-10");
            builder.OpenComponent<TelerikMultiSelect<string, string>>(727);
            // The add and edit handlers both call SelectedInput.RefreshOptions just before opening
            // this window, so the choices are taken from the input at that moment.
            builder.AddAttribute(728, "Data", SelectedInput.Options);
            builder.AddAttribute(729, "Value", ExpressionOptionSubsetToEdit.OptionSubset);
            builder.AddAttribute(730, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => ExpressionOptionSubsetToEdit.OptionSubset = value));
            builder.AddAttribute(731, "ValueExpression", (Expression<Func<List<string>>>)(() => ExpressionOptionSubsetToEdit.OptionSubset));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Set by SaveExpressionOptionSubset when a check fails; the window stays open so the
            // user can correct it.
            if (!string.IsNullOrEmpty(EditExpressionOptionSubsetErrorMessage))
            {
                builder.OpenElement(740, "label");
                builder.AddAttribute(741, "style", "color:red");
                builder.AddContent(742, EditExpressionOptionSubsetErrorMessage);
                builder.CloseElement();
            }

            builder.OpenElement(750, "div");
            builder.AddAttribute(751, "class", "form-group");
            builder.OpenComponent<TelerikButton>(752);
            // Cancel only hides the window and leaves the input's subsets as they were.
            builder.AddAttribute(753, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsEditExpressionOptionSubsetDialogVisible = false));
            builder.AddAttribute(754, "ChildContent", (RenderFragment)(content => content.AddContent(755, "Cancel")));
            builder.CloseComponent();
            builder.OpenComponent<TelerikButton>(756);
            builder.AddAttribute(757, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveExpressionOptionSubset));
            builder.AddAttribute(758, "ChildContent", (RenderFragment)(content => content.AddContent(759, "Save")));
            builder.CloseComponent();
            builder.CloseElement();
        }

        #endregion

        /// <summary>
        /// Runs each time parameters arrive. For Enum inputs, if any DisplayOrder lies outside
        /// 1..Count, every option is renumbered 1..n in its current list order. For example, orders
        /// [0, 1, 2] become [1, 2, 3]. In-range duplicates such as [1, 1, 3] pass the check and are
        /// left as they are.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (SelectedInput != null && SelectedInput.Type == EvaluationInputTypeDto.Enum.ToString())
            {
                if (SelectedInput.OptionViewModels.Any(x => x.DisplayOrder < 1 || x.DisplayOrder > SelectedInput.OptionViewModels.Count()))
                {
                    // These options display orders are not valid.  reset them
                    int count = 1;
                    // The post-increment gives the first option 1, the second 2, and so on.
                    SelectedInput.OptionViewModels.ForEach(x => x.DisplayOrder = count++);
                }
            }
        }
        #region Private Methods

        /// <summary>
        /// Checks that the new value is non-empty and not already present, then builds a new list
        /// of the existing options plus the new one and assigns that list to OptionViewModels.
        /// Assigning a new list object gives the grid and dropdown a new data reference.
        /// Whitespace-only text passes the blank check.
        /// </summary>
        private void AddNewInputEnumValue()
        {
            AddInputErrorMessage = string.Empty;

            if (string.IsNullOrEmpty(NewInputEnumValue))
            {
                AddInputErrorMessage = "An enumeration option cannot be blank.";

                return;
            }

            // Comparison is case-insensitive through ToLower, so "Red" is rejected when "red"
            // exists.
            if (SelectedInput.OptionViewModels.Any(x => x.ListItem.ToLower() == NewInputEnumValue.ToLower()))
            {
                AddInputErrorMessage = $"An enumeration option named '{NewInputEnumValue}' already exists.";

                return;
            }

            List<GenericListViewModel> allEnums = new List<GenericListViewModel>();

            SelectedInput.OptionViewModels.ForEach(x =>
            {
                allEnums.Add(x);
            });

            // The object initializer runs before Add, so Count is still the old count. With three
            // options the new one gets DisplayOrder 4, which places it last in the sorted grid.
            allEnums.Add(new GenericListViewModel()
            {
                ListItem = NewInputEnumValue,
                DisplayOrder = allEnums.Count + 1
            });

            SelectedInput.OptionViewModels = allEnums;
            // Cleared only on success, so the text box empties for the next entry.
            NewInputEnumValue = string.Empty;
        }

        /// <summary>
        /// Starts removing the clicked grid row. With RequireReplacementForRemovedEnum it prepares
        /// the replacement picker and waits for RemoveInputEnumValue_ReplacementSelected; otherwise
        /// it removes the row at once.
        /// </summary>
        private void RemoveInputEnumValue(GridCommandEventArgs args)
        {
            EnumOptionToRemove = args.Item as GenericListViewModel;

            if (RequireReplacementForRemovedEnum)
            {
                SelectedOptionReplacement = string.Empty;

                List<string> otherOptions = new List<string>();

                // Options are excluded by text, so the option being removed never appears as its
                // own replacement.
                SelectedInput.OptionViewModels.Where(x => x.ListItem != EnumOptionToRemove.ListItem).ToList().ForEach(x =>
                {
                    otherOptions.Add(x.ListItem);
                });

                AvailableReplacementItems = otherOptions;
                // Turning this on swaps the grid for the picker and blocks SaveInput until the
                // user saves a replacement or cancels.
                ShowReplacementSelection = true;
            }
            else
            {
                PerformInputEnumRemove();
            }
        }

        /// <summary>
        /// Records the replacement for the option being removed, updates the default value if it
        /// pointed at that option, then removes it. For example, removing "Blue" with "Green"
        /// chosen sets UpdatedEnumValues["Blue"] to "Green", and a default of "Blue" becomes
        /// "Green".
        /// </summary>
        private void RemoveInputEnumValue_ReplacementSelected()
        {
            // Without a chosen replacement the click does nothing and the picker stays open.
            if (string.IsNullOrEmpty(SelectedOptionReplacement)) { return; }

            // A second removal of the same option text overwrites the earlier mapping instead of
            // adding a second entry.
            if (SelectedInput.UpdatedEnumValues.ContainsKey(EnumOptionToRemove.ListItem))
            {
                SelectedInput.UpdatedEnumValues[EnumOptionToRemove.ListItem] = SelectedOptionReplacement;
            }
            else
            {
                SelectedInput.UpdatedEnumValues.Add(EnumOptionToRemove.ListItem, SelectedOptionReplacement);
            }

            if (SelectedInput.DefaultValue == EnumOptionToRemove.ListItem)
            {
                SelectedInput.DefaultValue = SelectedOptionReplacement;
            }

            // The picker is hidden before the removal so the grid comes back showing the shortened
            // list.
            ShowReplacementSelection = false;
            PerformInputEnumRemove();
        }

        /// <summary>
        /// Removes EnumOptionToRemove from a copy of the options and closes the gap in
        /// DisplayOrder. For example, with orders 1, 2, 3, 4 and the option at 2 removed, the
        /// former 3 and 4 become 2 and 3, which keeps the set at 1..n for OnParametersSet.
        /// </summary>
        private void PerformInputEnumRemove()
        {
            List<GenericListViewModel> allEnums = new List<GenericListViewModel>();

            SelectedInput.OptionViewModels.ForEach(x =>
            {
                allEnums.Add(x);
            });

            // Removal works on the copy, and the new list replaces OptionViewModels afterwards, so
            // the grid gets a new data reference.
            allEnums.Remove(EnumOptionToRemove);

            allEnums.Where(x => x.DisplayOrder > EnumOptionToRemove.DisplayOrder).ToList().ForEach(x =>
            {
                x.DisplayOrder--;
            });

            SelectedInput.OptionViewModels = allEnums;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure with its message: a name is
        /// present, the name does not clash case-insensitively with OtherInputNames, a type is
        /// chosen, an Enum input has at least one option, a default exists when required, and no
        /// replacement is pending. Only when all pass does it refresh options and close.
        /// </summary>
        private void SaveInput()
        {
            AddInputErrorMessage = string.Empty;

            if (string.IsNullOrEmpty(SelectedInput.Name))
            {
                AddInputErrorMessage = "You must supply a name.";

                return;
            }

            if (OtherInputNames.Any(x => x.ToLower() == SelectedInput.Name.ToLower()))
            {
                AddInputErrorMessage = $"An input named '{SelectedInput.Name}' already exists.";

                return;
            }

            // The literal "0" counts as no type, the same rule the data-type row uses to keep the
            // type selectable.
            if (string.IsNullOrEmpty(SelectedInput.Type) || SelectedInput.Type == $"0")
            {
                AddInputErrorMessage = "You must select a type.";

                return;
            }

            if (SelectedInput.Type == EvaluationInputTypeDto.Enum.ToString() && !SelectedInput.OptionViewModels.Any())
            {
                AddInputErrorMessage = "You must supply at least one option.";

                return;
            }

            if (RequireDefaultValue && string.IsNullOrEmpty(SelectedInput.DefaultValue))
            {
                AddInputErrorMessage = "You must supply a default value.";

                return;
            }

            // A half-finished removal blocks saving, so an option is never left removed without
            // the replacement mapping that RequireReplacementForRemovedEnum asks for.
            if (ShowReplacementSelection)
            {
                AddInputErrorMessage = $"You must supply a replacement value for '{EnumOptionToRemove.ListItem}'.";

                return;
            }

            // RefreshOptions on the view model runs right before the input is handed back through
            // Finished.
            SelectedInput.RefreshOptions();

            Close();
        }

        /// <summary>
        /// Re-renders, then hands the edited SelectedInput to the parent through Finished. It does
        /// not hide the main window itself.
        /// </summary>
        private async Task Close()
        {
            StateHasChanged();

            await Finished.InvokeAsync(SelectedInput);
        }

        /// <summary>
        /// The form's bindings have already written into SelectedInput, so Cancel does not undo any
        /// edits; it only re-renders and raises IsVisibleChanged with true.
        /// </summary>
        private async Task Cancel()
        {
            StateHasChanged();

            await IsVisibleChanged.InvokeAsync(true);
        }

        /// <summary>
        /// Moves the dragged option to the drop target's list position and shifts the options in
        /// between by one. For A1, B2, C3, D4, dropping A on C gives from 0 and to 2; the list
        /// becomes B, C, A, D, A takes 3, and B and C drop to 1 and 2. Dropping D on B gives A1,
        /// D2, B3, C4. List positions must match DisplayOrder order for the shifts to stay
        /// consecutive.
        /// </summary>
        private void OnRowDropHandler(GridRowDropEventArgs<GenericListViewModel> args)
        {
            // Get indexes of item being dragged and target item
            int from = SelectedInput.OptionViewModels.IndexOf(args.Item);
            // The target index is taken before removing the dragged item. Inserting at that old
            // index puts the item after the target when moving down and before it when moving up.
            int to = SelectedInput.OptionViewModels.IndexOf(args.DestinationItem);

            // Remove item at old index and insert it at new index
            SelectedInput.OptionViewModels.Remove(args.Item);
            SelectedInput.OptionViewModels.Insert(to, args.Item);

            // Update values
            args.Item.DisplayOrder = args.DestinationItem.DisplayOrder;

            // Moving down, the items now before the dragged one's new position, from its old index
            // up to the new one, each move up one place. Moving up, the items after it, up to its
            // old index, each move down one place.
            if (from < to)
            {
                for (int i = from; i < to; i++)
                {
                    SelectedInput.OptionViewModels[i].DisplayOrder--;
                }
            }
            else if (from > to)
            {
                for (int i = to + 1; i <= from; i++)
                {
                    SelectedInput.OptionViewModels[i].DisplayOrder++;
                }
            }
        }

        /// <summary>
        /// Used by the Number, Boolean and Date editors, which all keep the default as a string.
        /// </summary>
        private void UpdateDefaultValue(string value)
        {
            SelectedInput.DefaultValue = value;
        }

        /// <summary>
        /// Called by the visibility EquationBuilder's Finished; it stores the text on the input and
        /// closes the window in one step.
        /// </summary>
        private void SaveVisibilityExpression(string expression)
        {
            SelectedInput.VisibilityExpression = expression;
            IsVisibilityExpressionDialogVisible = false;
        }

        /// <summary>
        /// Swaps the clicked subset with the one whose Index is one lower, then re-sorts. For X1,
        /// Y2, Z3, clicking Z gives Y 3 and Z 2, and the list becomes X, Z, Y. Indexes must be
        /// contiguous from 1, or First finds no neighbour and throws. The clicked subset is found
        /// again by its Expression text, which relies on expression texts being distinct in the
        /// list.
        /// </summary>
        private void OnExpressionOptionSubsetUpClick(GridCommandEventArgs args)
        {
            var expressionOptionSubset = args.Item as ExpressionOptionSubsetDto;

            // First index is already at the top of the list, dont move it up
            if (expressionOptionSubset.Index == 1) { return; }

            int newIndex = expressionOptionSubset.Index - 1;

            // Find the Index of the ExpressionOptionSubset that is getting bumped down and add one to it
            SelectedInput.ExpressionOptionSubsets.First(x => x.Index == newIndex).Index++;

            // Find the Index of the ExpressionOptionSubset that was selected and subtract one to bubble it up the list
            SelectedInput.ExpressionOptionSubsets.First(x => x.Expression == expressionOptionSubset.Expression).Index--;

            RefreshExpressionOptionSubsets();
        }

        /// <summary>
        /// Mirror of the up handler: it stops at Index equal to Count, and otherwise swaps the
        /// clicked subset with the one whose Index is one higher. For X1, Y2, Z3, clicking X gives
        /// Y 1 and X 2, and the list becomes Y, X, Z.
        /// </summary>
        private void OnExpressionOptionSubsetDownClick(GridCommandEventArgs args)
        {
            var expressionOptionSubset = args.Item as ExpressionOptionSubsetDto;

            // Last index is already at the bottom of the list, dont move it down
            if (expressionOptionSubset.Index == SelectedInput.ExpressionOptionSubsets.Count) { return; }

            int newIndex = expressionOptionSubset.Index + 1;

            // Find the Index of the ExpressionOptionSubset that is getting bumped up and subtract one from it
            SelectedInput.ExpressionOptionSubsets.First(x => x.Index == newIndex).Index--;

            // Find the Index of the ExpressionOptionSubset that was selected and add one to bubble it down the list
            SelectedInput.ExpressionOptionSubsets.First(x => x.Expression == expressionOptionSubset.Expression).Index++;

            RefreshExpressionOptionSubsets();
        }

        /// <summary>
        /// Replaces the list with a new one sorted by Index, so the grid order follows the indexes
        /// and the grid gets a new data reference.
        /// </summary>
        private void RefreshExpressionOptionSubsets()
        {
            // Refresh the list to get the Indexes to refresh their order
            SelectedInput.ExpressionOptionSubsets = SelectedInput.ExpressionOptionSubsets.OrderBy(x => x.Index).ToList();
        }

        /// <summary>
        /// Subsets with a non-empty expression go through the confirmation dialog. A longer
        /// expression is cut to its first 30 characters plus "..." in the message, so a
        /// 45-character expression shows 30 of them. An empty or null expression is removed at once
        /// by calling the confirm handler with true.
        /// </summary>
        private void OnRemoveExpressionOptionSubsetClick(GridCommandEventArgs args)
        {
            ExpressionOptionSubsetToRemove = args.Item as ExpressionOptionSubsetDto;

            // Any on a string is true when it has at least one character.
            if (ExpressionOptionSubsetToRemove.Expression != null && ExpressionOptionSubsetToRemove.Expression.Any())
            {
                RemoveExpressionOptionSubsetWindowTextContext = $"Are you sure you want to remove the expression '{(ExpressionOptionSubsetToRemove.Expression.Length > 30 ? $"{ExpressionOptionSubsetToRemove.Expression.Substring(0, 30)}..." : ExpressionOptionSubsetToRemove.Expression)}' and its options list?";

                IsRemoveExpressionOptionSubsetDialogVisible = true;
            }
            else
            {
                OnRemoveExpressionOptionSubsetConfirm(true);
            }
        }

        /// <summary>
        /// On yes, removes the first subset whose Expression equals the pending one from a copy of
        /// the list, lowers every higher Index by one and assigns the copy. For indexes 1, 2, 3
        /// with 2 removed, 3 becomes 2. On both answers it hides the dialog and clears the pending
        /// subset.
        /// </summary>
        private void OnRemoveExpressionOptionSubsetConfirm(bool shouldRemove)
        {
            if (shouldRemove)
            {
                List<ExpressionOptionSubsetDto> allOptionSubsets = new List<ExpressionOptionSubsetDto>();

                SelectedInput.ExpressionOptionSubsets.ToList().ForEach(x =>
                {
                    allOptionSubsets.Add(x);
                });

                // Matching is by expression text; First throws when no subset in the list has that
                // text.
                allOptionSubsets.Remove(allOptionSubsets.First(x => x.Expression == ExpressionOptionSubsetToRemove.Expression));

                allOptionSubsets.Where(x => x.Index > ExpressionOptionSubsetToRemove.Index).ToList().ForEach(x =>
                {
                    x.Index--;
                });

                SelectedInput.ExpressionOptionSubsets = allOptionSubsets;
            }

            IsRemoveExpressionOptionSubsetDialogVisible = false;
            ExpressionOptionSubsetToRemove = null;
        }

        /// <summary>
        /// The new working copy gets Index Count + 1, which no existing subset has, so
        /// SaveExpressionOptionSubset appends it rather than replacing one.
        /// </summary>
        private void OnAddExpressionOptionSubsetClick()
        {
            // Clears any message left from an earlier attempt so the reopened window starts
            // without an error.
            EditExpressionOptionSubsetErrorMessage = null;
            ExpressionOptionSubsetToEdit = new ExpressionOptionSubsetDto()
            {
                Index = SelectedInput.ExpressionOptionSubsets.Count + 1,
            };

            SelectedInput.RefreshOptions();
            IsEditExpressionOptionSubsetDialogVisible = true;
        }

        /// <summary>
        /// OptionSubset is copied by reference, so the copy and the original share one list object
        /// until the multiselect's ValueChanged assigns the list it passes.
        /// </summary>
        private void OnEditExpressionOptionSubsetClick(GridCommandEventArgs args)
        {
            EditExpressionOptionSubsetErrorMessage = null;
            var itemToEdit = args.Item as ExpressionOptionSubsetDto;
            // Do a memberwise clone instead of using the itemToEdit directly so
            // that we are not advertising updates to the Applications inputs (because of 2-way databinding)
            // before the user specifically clicks save.
            ExpressionOptionSubsetToEdit = new ExpressionOptionSubsetDto()
            {
                Index = itemToEdit.Index,
                Expression = itemToEdit.Expression,
                OptionSubset = itemToEdit.OptionSubset,
            };

            SelectedInput.RefreshOptions();
            IsEditExpressionOptionSubsetDialogVisible = true;
        }

        /// <summary>
        /// Called by the option-subset EquationBuilder; it changes only the working copy, which
        /// SaveExpressionOptionSubset later writes to the input.
        /// </summary>
        private void SaveOptionSubsetExpression(string expression)
        {
            ExpressionOptionSubsetToEdit.Expression = expression;
            IsOptionSubsetExpressionDialogVisible = false;
        }

        /// <summary>
        /// Requires a non-empty expression and a non-empty option list, reporting the first failure
        /// and leaving the window open. On success it writes the working copy into the input's
        /// list, re-sorts by Index and closes the window.
        /// </summary>
        private void SaveExpressionOptionSubset()
        {
            if (string.IsNullOrEmpty(ExpressionOptionSubsetToEdit.Expression))
            {
                EditExpressionOptionSubsetErrorMessage = "Expression cannot be empty.";
            }
            else if (!ExpressionOptionSubsetToEdit.OptionSubset.Any())
            {
                EditExpressionOptionSubsetErrorMessage = "Option subset list cannot be empty.";
            }
            else
            {
                // Matching is by Index. An edited copy keeps its original Index and replaces that
                // entry in place, while an added copy with Count + 1 matches nothing and is
                // appended.
                var originalEos = SelectedInput.ExpressionOptionSubsets.FirstOrDefault(x => x.Index == ExpressionOptionSubsetToEdit.Index);

                if (originalEos != null)
                {
                    SelectedInput.ExpressionOptionSubsets[SelectedInput.ExpressionOptionSubsets.IndexOf(originalEos)] = ExpressionOptionSubsetToEdit;
                }
                else
                {
                    SelectedInput.ExpressionOptionSubsets.Add(ExpressionOptionSubsetToEdit);
                }

                RefreshExpressionOptionSubsets();
                IsEditExpressionOptionSubsetDialogVisible = false;
            }
        }

        /// <summary>
        /// For the Channel, Application and Opportunity scopes, keeps entries that are not this
        /// input itself and that match a prerequisite. For scope Application, name "Age" and parent
        /// "Country", an entry with IntellisenceName "[Application.Country]" is kept and one with
        /// FullName "Application.Age" is dropped. Any other scope yields an empty list.
        /// </summary>
        private void RefreshIntellisenseItems()
        {
            switch (InputScope)
            {
                // A prerequisite matches either through the bracketed "[Scope.Parent]"
                // IntellisenceName or when the parent string equals the entry's FullName.
                case ChannelScopeTypeDto.Channel:
                    // Only offer the inputs this input is dependent on, excluding this input
                    VisibilityExpressionIntellisenseItems = IntellisenseItems.Where(x => x.FullName != $"{InputScope}.{SelectedInput.Name}" && SelectedInput.ParentInputs.Any(y => $"[{InputScope}.{y}]" == x.IntellisenceName || y == x.FullName)).ToList();
                    break;
                case ChannelScopeTypeDto.Application:
                    // Only offer the inputs this input is dependent on, excluding this input
                    VisibilityExpressionIntellisenseItems = IntellisenseItems.Where(x => x.FullName != $"{InputScope}.{SelectedInput.Name}" && SelectedInput.ParentInputs.Any(y => $"[{InputScope}.{y}]" == x.IntellisenceName || y == x.FullName)).ToList();
                    break;
                case ChannelScopeTypeDto.Opportunity:
                    // Only offer the inputs this input is dependent on, excluding this input
                    VisibilityExpressionIntellisenseItems = IntellisenseItems.Where(x => x.FullName != $"{InputScope}.{SelectedInput.Name}" && SelectedInput.ParentInputs.Any(y => $"[{InputScope}.{y}]" == x.IntellisenceName || y == x.FullName)).ToList();
                    break;
                // Scopes without a case get no suggestions at all.
                default:
                    VisibilityExpressionIntellisenseItems = new List<IntellisenseItem>();
                    break;
            }
        }

        /// <summary>
        /// The list is refreshed before the window opens so it reflects the current Name and
        /// ParentInputs.
        /// </summary>
        private void ShowVisibilityExpressionDialog()
        {
            RefreshIntellisenseItems();
            IsVisibilityExpressionDialogVisible = true;
        }

        /// <summary>
        /// Refreshes the same shared intellisense list before opening the option-subset expression
        /// window.
        /// </summary>
        private void ShowOptionSubsetExpressionDialog()
        {
            RefreshIntellisenseItems();
            IsOptionSubsetExpressionDialogVisible = true;
        }

        /// <summary>
        /// Stores the chosen type string. For Boolean it also sets DefaultValue to "False", the
        /// same text bool.ToString produces for false. Other types keep whatever DefaultValue
        /// already held.
        /// </summary>
        private void OnSelectedInputTypeChanged(string type)
        {
            SelectedInput.Type = type;

            // default default value to "False" for booleans
            if (type == EvaluationInputTypeDto.Boolean.ToString())
            {
                SelectedInput.DefaultValue = $"False";
            }
        }

        #endregion
    }
}
