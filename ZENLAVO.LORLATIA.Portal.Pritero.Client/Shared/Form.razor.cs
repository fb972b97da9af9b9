/*
 * Builds the form editor's whole render tree by hand with a RenderTreeBuilder instead of Razor
 * markup. It draws a card with the editable form title and subtitle, an add button and a draggable
 * grid of the form's components, and then several modal windows and dialogs. Each window's
 * visibility is bound to a boolean flag on the component, and the handlers wired here mostly flip
 * those flags or pass user input to other methods of the class. The IsBatchTypeProperties flag
 * changes what is shown: in batch mode the title and subtitle are hidden and the labels say
 * properties instead of components.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Views;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
  public partial class Form : ComponentBase
  {
    /// <summary>
    /// Raw CSS emitted at the top of every render. The clean-grid rules hide the grid header and
    /// remove cell padding so the component grid looks like a plain list. max-height-90 is the
    /// class given to the component add/edit window below.
    /// </summary>
    const string FormStyles = @"<style>
  .clean-grid .k-grid-header {
      display:none;
  }

  .clean-grid .k-grid-content {
    overflow-y: auto;
  }

  .clean-grid th, .clean-grid td{
    padding: 0
  }

  .badge {
    color: #FFF;
  }

  .badge-display {
    font-size: 12px;
    display: inline;
  }

  .badge-active {
    background-color: rgba(12, 98, 110, 1);
  }

  .badge-inactive {
    background-color: rgba(12, 98, 110, .2);
  }

  .max-height-90 {
    max-height: 90%
  }
</style>

";

    /// <summary>
    /// Sequence numbers passed to the builder are fixed constants that rise through the method, as
    /// Blazor's diffing expects. Each call site must keep its own number across renders, so when
    /// adding content, give it a new unique number instead of renumbering existing calls.
    /// </summary>
    private void BuildForm(RenderTreeBuilder builder)
    {
      // Added as raw markup, not text, so the style block reaches the DOM as a real style element.
      builder.AddMarkupContent(0, FormStyles);

      // Main Window
      builder.OpenComponent<TelerikCard>(1);
      // Child content is passed as RenderFragment lambdas. They run when the card renders, so they
      // read the component's current flags and BaseForm at that point, not when BuildForm is
      // called.
      builder.AddAttribute(2, "ChildContent", (RenderFragment)(cardBuilder =>
      {
        cardBuilder.OpenComponent<CardBody>(3);
        cardBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(bodyBuilder =>
        {
          // In batch-type-property mode the title and subtitle blocks are skipped entirely. Only
          // the add button and the grid remain.
          if (!IsBatchTypeProperties)
          {
            bodyBuilder.OpenComponent<CardTitle>(5);
            bodyBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(titleBuilder =>
            {
              // Edit mode replaces the title display with a text box and returns early, so the
              // pencil icon is not rendered while editing.
              if (IsEditingBaseFormTitle)
              {
                titleBuilder.OpenComponent<TelerikTextBox>(7);
                // ValueChanged writes each change straight into BaseForm.Title. OnChange fires
                // when the user commits the edit, which leaves edit mode and raises OnSaveForm
                // with true.
                titleBuilder.AddAttribute(8, "OnChange", EventCallback.Factory.Create<object>(this, _ =>
                {
                  IsEditingBaseFormTitle = false;
                  // The task returned by InvokeAsync is discarded rather than awaited.
                  OnSaveForm.InvokeAsync(true);
                }));
                titleBuilder.AddAttribute(9, "Value", BaseForm.Title);
                titleBuilder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { BaseForm.Title = value; }));
                titleBuilder.AddAttribute(11, "ValueExpression", (Expression<Func<string>>)(() => BaseForm.Title));
                titleBuilder.CloseComponent();
                return;
              }

              // Display mode shows the title with a fallback to the literal "Title" when it is
              // null or empty, followed by a clickable pencil icon.
              titleBuilder.OpenElement(12, "div");
              titleBuilder.AddContent(13, string.IsNullOrEmpty(BaseForm.Title) ? "Title" : BaseForm.Title);
              titleBuilder.AddContent(14, " ");
              titleBuilder.OpenElement(15, "span");
              titleBuilder.AddAttribute(16, "class", "k-icon k-i-pencil");
              // Clicking the pencil only sets the edit flag and requests a re-render. The next
              // render takes the text box branch above.
              titleBuilder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
              {
                IsEditingBaseFormTitle = true;
                StateHasChanged();
              }));
              titleBuilder.AddAttribute(18, "style", "cursor:pointer;");
              titleBuilder.CloseElement();
              titleBuilder.CloseElement();
            }));
            bodyBuilder.CloseComponent();

            // Same pattern as the title: edit mode shows a bound text box that saves on commit,
            // and display mode shows the text or "Subtitle" with a pencil icon.
            bodyBuilder.OpenComponent<CardSubTitle>(19);
            bodyBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(subtitleBuilder =>
            {
              if (IsEditingBaseFormSubtitle)
              {
                subtitleBuilder.OpenComponent<TelerikTextBox>(21);
                subtitleBuilder.AddAttribute(22, "OnChange", EventCallback.Factory.Create<object>(this, _ =>
                {
                  IsEditingBaseFormSubtitle = false;
                  OnSaveForm.InvokeAsync(true);
                }));
                subtitleBuilder.AddAttribute(23, "Value", BaseForm.Subtitle);
                subtitleBuilder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { BaseForm.Subtitle = value; }));
                subtitleBuilder.AddAttribute(25, "ValueExpression", (Expression<Func<string>>)(() => BaseForm.Subtitle));
                subtitleBuilder.CloseComponent();
                return;
              }

              subtitleBuilder.OpenElement(26, "div");
              subtitleBuilder.AddContent(27, string.IsNullOrEmpty(BaseForm.Subtitle) ? "Subtitle" : BaseForm.Subtitle);
              subtitleBuilder.AddContent(28, " ");
              subtitleBuilder.OpenElement(29, "span");
              subtitleBuilder.AddAttribute(30, "class", "k-icon k-i-pencil");
              subtitleBuilder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
              {
                IsEditingBaseFormSubtitle = true;
                StateHasChanged();
              }));
              subtitleBuilder.AddAttribute(32, "style", "cursor:pointer;");
              subtitleBuilder.CloseElement();
              subtitleBuilder.CloseElement();
            }));
            bodyBuilder.CloseComponent();
          }

          // One add button serves both modes. Only its tooltip and caption change with
          // IsBatchTypeProperties.
          bodyBuilder.OpenComponent<TelerikButton>(33);
          // AddComponent is called with null as its argument.
          bodyBuilder.AddAttribute(34, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { AddComponent(null); }));
          bodyBuilder.AddAttribute(35, "Icon", FontIcon.PlusOutline);
          bodyBuilder.AddAttribute(36, "Title", "Add " + (IsBatchTypeProperties ? "Batch Type Property" : "Form Component"));
          bodyBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(buttonBuilder =>
          {
            // For form components the caption is empty, which leaves an icon-only button described
            // by its Title tooltip. In batch mode it reads "Add Batch Type Property".
            buttonBuilder.AddContent(38, IsBatchTypeProperties ? "Add Batch Type Property" : string.Empty);
          }));
          bodyBuilder.CloseComponent();

          bodyBuilder.OpenComponent<TelerikGrid<FormComponentDto>>(39);
          // Rows are shown sorted by each component's Index, not by list order. Reordering
          // therefore depends on OnRowDropHandler updating Index values.
          bodyBuilder.AddAttribute(40, "Data", BaseForm.Components.OrderBy(x => x.Index));
          bodyBuilder.AddAttribute(41, "Height", "100%");
          bodyBuilder.AddAttribute(42, "RowDraggable", true);
          // Drops are forwarded to OnRowDropHandler with null as the second argument. Errors from
          // that handler surface through the "Cannot Move Component" dialog at the end of this
          // method.
          bodyBuilder.AddAttribute(43, "OnRowDrop", EventCallback.Factory.Create<GridRowDropEventArgs<FormComponentDto>>(this, args => { OnRowDropHandler(args, null); }));
          bodyBuilder.AddAttribute(44, "Class", "clean-grid");
          bodyBuilder.AddAttribute(45, "NoDataTemplate", (RenderFragment)(noDataBuilder =>
          {
            noDataBuilder.AddContent(46, "No ");
            noDataBuilder.AddContent(47, IsBatchTypeProperties ? "properties" : "components");
            noDataBuilder.AddContent(48, " to display");
          }));
          bodyBuilder.AddAttribute(49, "GridSettings", (RenderFragment)(settingsBuilder =>
          {
            settingsBuilder.OpenComponent<GridRowDraggableSettings>(50);
            // While a row is dragged, the drag clue shows the component's Name field.
            settingsBuilder.AddAttribute(51, "DragClueField", "Name");
            settingsBuilder.CloseComponent();
          }));
          bodyBuilder.AddAttribute(52, "GridColumns", (RenderFragment)(columnsBuilder =>
          {
            columnsBuilder.OpenComponent<GridColumn>(53);
            columnsBuilder.AddAttribute(54, "Title", "");
            // The grid has a single untitled column. Its template hands each row's data item,
            // typed as object, to BuildFormComponentRow, which renders the whole row.
            columnsBuilder.AddAttribute(55, "Template", (RenderFragment<object>)(context1 => rowBuilder => BuildFormComponentRow(rowBuilder, context1)));
            columnsBuilder.CloseComponent();
          }));
          bodyBuilder.CloseComponent();
        }));
        cardBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // Components Window
      builder.OpenComponent<TelerikWindow>(56);
      builder.AddAttribute(57, "Width", "60%");
      builder.AddAttribute(58, "Modal", true);
      builder.AddAttribute(59, "Class", "max-height-90");
      builder.AddAttribute(60, "Visible", IsAddEditFormComponentModalVisible);
      // VisibleChanged keeps the flag in sync when the window itself changes visibility, so the
      // next render does not reopen it.
      builder.AddAttribute(61, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsAddEditFormComponentModalVisible = value; }));
      builder.AddAttribute(62, "WindowTitle", (RenderFragment)BuildComponentsWindowTitle);
      builder.AddAttribute(63, "WindowContent", (RenderFragment)BuildComponentsWindowContent);
      builder.AddAttribute(64, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(65);
        actionsBuilder.AddAttribute(66, "Name", "Close");
        // The Close action calls SaveComponent with false rather than only clearing the visibility
        // flag, so whatever that method does on close runs here.
        actionsBuilder.AddAttribute(67, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { SaveComponent(false); }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // Edit Option Subset Expression
      builder.OpenComponent<TelerikWindow>(68);
      builder.AddAttribute(69, "Modal", true);
      builder.AddAttribute(70, "Class", "window-width");
      builder.AddAttribute(71, "Visible", IsEditExpressionOptionSubsetDialogVisible);
      builder.AddAttribute(72, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsEditExpressionOptionSubsetDialogVisible = value; }));
      builder.AddAttribute(73, "WindowTitle", (RenderFragment)(titleBuilder =>
      {
        titleBuilder.AddMarkupContent(74, "<strong>Edit Expression Option Subset</strong>");
      }));
      builder.AddAttribute(75, "WindowContent", (RenderFragment)BuildOptionSubsetWindowContent);
      builder.AddAttribute(76, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(77);
        actionsBuilder.AddAttribute(78, "Name", "Close");
        actionsBuilder.AddAttribute(79, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsEditExpressionOptionSubsetDialogVisible = false; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // Edit Option Subset Expression
      builder.OpenComponent<TelerikWindow>(80);
      builder.AddAttribute(81, "Width", "1000px");
      builder.AddAttribute(82, "Height", "800px");
      builder.AddAttribute(83, "Modal", true);
      builder.AddAttribute(84, "Visible", IsOptionSubsetExpressionDialogVisible);
      builder.AddAttribute(85, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsOptionSubsetExpressionDialogVisible = value; }));
      builder.AddAttribute(86, "WindowTitle", (RenderFragment)(titleBuilder =>
      {
        titleBuilder.AddContent(87, "Edit Option Subset Expression");
      }));
      builder.AddAttribute(88, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenComponent<EquationBuilder>(89);
        // Reads ExpressionOptionSubsetToEdit whenever the content renders, so that object must be
        // set before this window is shown.
        contentBuilder.AddAttribute(90, "Equation", ExpressionOptionSubsetToEdit.Expression);
        // Intellisense is limited to items that do not refer to the selected component. Items
        // referring to other form components are kept only if a component in ParentComponents has
        // the same Id. Items referring to anything else always pass. For example, with parents A
        // and B and selected component C, entries for A and B stay and entries for C or a sibling
        // D are dropped.
        contentBuilder.AddAttribute(91, "IntellisenseItems", FormComponentIntellisenseItems
          .Where(x => x.ObjectReference != SelectedFormComponent
            && (!(x.ObjectReference is FormComponentDto) || (x.ObjectReference is FormComponentDto fc && ParentComponents.Any(a => a.Id == fc.Id))))
          .ToList());
        contentBuilder.AddAttribute(92, "StaticItems", EquationDialogStaticItems);
        // IntellisenseNeedsRefresh is passed as true on every render, together with the freshly
        // filtered list built above.
        contentBuilder.AddAttribute(93, "IntellisenseNeedsRefresh", true);
        contentBuilder.AddAttribute(94, "Rows", 10);
        contentBuilder.AddAttribute(95, "Finished", EventCallback.Factory.Create<string>(this, SaveOptionSubsetExpression));
        contentBuilder.CloseComponent();
      }));
      builder.AddAttribute(96, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(97);
        actionsBuilder.AddAttribute(98, "Name", "Close");
        actionsBuilder.AddAttribute(99, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => { IsOptionSubsetExpressionDialogVisible = false; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // Visibility Expression
      builder.OpenComponent<TelerikWindow>(100);
      builder.AddAttribute(101, "Width", "1000px");
      builder.AddAttribute(102, "Height", "800px");
      builder.AddAttribute(103, "Modal", true);
      builder.AddAttribute(104, "Visible", IsVisibilityExpressionDialogVisible);
      builder.AddAttribute(105, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsVisibilityExpressionDialogVisible = value; }));
      builder.AddAttribute(106, "WindowTitle", (RenderFragment)(titleBuilder =>
      {
        titleBuilder.AddContent(107, "Edit Visibility Expression");
      }));
      builder.AddAttribute(108, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenComponent<EquationBuilder>(109);
        // Dereferences SelectedFormComponent when the content renders, so a component must be
        // selected before this dialog is opened.
        contentBuilder.AddAttribute(110, "Equation", SelectedFormComponent.VisibilityExpression);
        // Same filter as the option subset editor, except that parents are matched with
        // ParentComponents.Contains(fc). That test relies on FormComponentDto's equality rather
        // than comparing Id values.
        contentBuilder.AddAttribute(111, "IntellisenseItems", FormComponentIntellisenseItems
          .Where(x => x.ObjectReference != SelectedFormComponent
            && (!(x.ObjectReference is FormComponentDto) || (x.ObjectReference is FormComponentDto fc && ParentComponents.Contains(fc))))
          .ToList());
        contentBuilder.AddAttribute(112, "StaticItems", EquationDialogStaticItems);
        contentBuilder.AddAttribute(113, "IntellisenseNeedsRefresh", true);
        contentBuilder.AddAttribute(114, "Rows", 10);
        contentBuilder.AddAttribute(115, "Finished", EventCallback.Factory.Create<string>(this, SaveVisibilityExpression));
        contentBuilder.CloseComponent();
      }));
      builder.AddAttribute(116, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(117);
        actionsBuilder.AddAttribute(118, "Name", "Close");
        actionsBuilder.AddAttribute(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => { IsVisibilityExpressionDialogVisible = false; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // String Input RegEx editor
      builder.OpenComponent<TelerikWindow>(120);
      builder.AddAttribute(121, "Width", "1000px");
      builder.AddAttribute(122, "Modal", true);
      builder.AddAttribute(123, "Visible", IsStringInputRegExEditorVisible);
      builder.AddAttribute(124, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { IsStringInputRegExEditorVisible = value; }));
      builder.AddAttribute(125, "WindowTitle", (RenderFragment)(titleBuilder =>
      {
        titleBuilder.AddContent(126, "Edit String Input Regular Expression");
      }));
      builder.AddAttribute(127, "WindowContent", (RenderFragment)(contentBuilder =>
      {
        contentBuilder.OpenElement(128, "div");
        contentBuilder.AddAttribute(129, "class", "row form-group");
        contentBuilder.AddMarkupContent(130, "<div class=\"col-2\"><label for=\"validationInput\">Validation</label></div>");
        // HasCustomValidation picks the branch. Custom mode binds text boxes to
        // SelectedValidator.Name and shows a second row for its RegularExpression. Preconfigured
        // mode binds a combo box over AvailableValidations to SelectedValidation.
        if (HasCustomValidation)
        {
          contentBuilder.AddMarkupContent(131, "<div class=\"col-2\">Name</div>");
          contentBuilder.OpenElement(132, "div");
          contentBuilder.AddAttribute(133, "class", "col-5");
          contentBuilder.OpenComponent<TelerikTextBox>(134);
          contentBuilder.AddAttribute(135, "Width", "100%");
          contentBuilder.AddAttribute(136, "Value", SelectedValidator.Name);
          contentBuilder.AddAttribute(137, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SelectedValidator.Name = value; }));
          contentBuilder.AddAttribute(138, "ValueExpression", (Expression<Func<string>>)(() => SelectedValidator.Name));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
          contentBuilder.OpenElement(139, "div");
          contentBuilder.AddAttribute(140, "class", "col-3");
          contentBuilder.OpenComponent<TelerikButton>(141);
          // These toggle buttons only flip HasCustomValidation, and the event callback's re-render
          // switches the layout. Values typed in either mode are left as they are.
          contentBuilder.AddAttribute(142, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { HasCustomValidation = false; }));
          contentBuilder.AddAttribute(143, "ChildContent", (RenderFragment)(buttonBuilder =>
          {
            buttonBuilder.AddContent(144, "Use Preconfigured Validator");
          }));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
        }
        else
        {
          contentBuilder.OpenElement(145, "div");
          contentBuilder.AddAttribute(146, "class", "col-5");
          contentBuilder.OpenComponent<TelerikComboBox<string, string>>(147);
          contentBuilder.AddAttribute(148, "Id", "validationInput");
          contentBuilder.AddAttribute(149, "Data", AvailableValidations);
          contentBuilder.AddAttribute(150, "Value", SelectedValidation);
          contentBuilder.AddAttribute(151, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SelectedValidation = value; }));
          contentBuilder.AddAttribute(152, "ValueExpression", (Expression<Func<string>>)(() => SelectedValidation));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
          contentBuilder.OpenElement(153, "div");
          contentBuilder.AddAttribute(154, "class", "col-5");
          contentBuilder.OpenComponent<TelerikButton>(155);
          contentBuilder.AddAttribute(156, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { HasCustomValidation = true; }));
          contentBuilder.AddAttribute(157, "ChildContent", (RenderFragment)(buttonBuilder =>
          {
            buttonBuilder.AddContent(158, "Use Custom Validator");
          }));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
        }
        contentBuilder.CloseElement();

        // The second row, for the expression text, exists only in custom mode and sits outside the
        // first row's div.
        if (HasCustomValidation)
        {
          contentBuilder.OpenElement(159, "div");
          contentBuilder.AddAttribute(160, "class", "row form-group");
          contentBuilder.AddMarkupContent(161, "<div class=\"col-2\"></div>");
          contentBuilder.AddMarkupContent(162, "<div class=\"col-2\">Validation Expression</div>");
          contentBuilder.OpenElement(163, "div");
          contentBuilder.AddAttribute(164, "class", "col-8");
          contentBuilder.OpenComponent<TelerikTextBox>(165);
          contentBuilder.AddAttribute(166, "Width", "100%");
          contentBuilder.AddAttribute(167, "Value", SelectedValidator.RegularExpression);
          contentBuilder.AddAttribute(168, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { SelectedValidator.RegularExpression = value; }));
          contentBuilder.AddAttribute(169, "ValueExpression", (Expression<Func<string>>)(() => SelectedValidator.RegularExpression));
          contentBuilder.CloseComponent();
          contentBuilder.CloseElement();
          contentBuilder.CloseElement();
        }

        contentBuilder.OpenElement(170, "div");
        contentBuilder.AddAttribute(171, "class", "form-group");
        contentBuilder.OpenComponent<TelerikButton>(172);
        // Save always passes SelectedValidator, whichever mode is showing. In preconfigured mode
        // the combo box choice lives in SelectedValidation, not in that object.
        contentBuilder.AddAttribute(173, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { OnSaveRegularExpressionClick(SelectedValidator); }));
        contentBuilder.AddAttribute(174, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          buttonBuilder.AddContent(175, "Save");
        }));
        contentBuilder.CloseComponent();
        contentBuilder.OpenComponent<TelerikButton>(176);
        // Cancel only hides the window. Text box edits have already been written into
        // SelectedValidator through ValueChanged, so they are not undone here.
        contentBuilder.AddAttribute(177, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => { IsStringInputRegExEditorVisible = false; }));
        contentBuilder.AddAttribute(178, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
          buttonBuilder.AddContent(179, "Cancel");
        }));
        contentBuilder.CloseComponent();
        contentBuilder.CloseElement();
      }));
      builder.AddAttribute(180, "WindowActions", (RenderFragment)(actionsBuilder =>
      {
        actionsBuilder.OpenComponent<WindowAction>(181);
        actionsBuilder.AddAttribute(182, "Name", "Close");
        actionsBuilder.AddAttribute(183, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, e => { IsStringInputRegExEditorVisible = false; }));
        actionsBuilder.CloseComponent();
      }));
      builder.CloseComponent();

      // Reports a rejected row drop using RowDropErrorMessage. Its Finished callback simply clears
      // IsRowDropErrorVisible.
      builder.OpenComponent<SuccessDialog>(184);
      builder.AddAttribute(185, "Title", "Cannot Move Component");
      builder.AddAttribute(186, "Content", RowDropErrorMessage);
      builder.AddAttribute(187, "IsVisible", IsRowDropErrorVisible);
      builder.AddAttribute(188, "Finished", EventCallback.Factory.Create<bool>(this, _ => { IsRowDropErrorVisible = false; }));
      builder.CloseComponent();

      // Confirmation shown before a component is removed, with the text from
      // RemoveComponentMessage.
      builder.OpenComponent<GenericConfirmationDialog>(189);
      builder.AddAttribute(190, "Title", "Remove Component");
      builder.AddAttribute(191, "IsVisible", IsRemoveComponentVisible);
      // The dialog's boolean result goes to RemoveComponentConfirmed, which decides whether
      // removal goes ahead.
      builder.AddAttribute(192, "Finished", EventCallback.Factory.Create<bool>(this, RemoveComponentConfirmed));
      builder.AddAttribute(193, "Content", RemoveComponentMessage);
      builder.CloseComponent();
    }
  }
}
