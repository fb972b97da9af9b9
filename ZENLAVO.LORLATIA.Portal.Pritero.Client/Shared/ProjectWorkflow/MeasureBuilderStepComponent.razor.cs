/*
 * Renders a workflow step that lists the project's measures and layers seven modal windows and a
 * yes/no dialog over that list, all built by hand in BuildRenderTree. Each window reads a
 * visibility flag, and its buttons flip those flags or call handlers, so control runs from a
 * click, through a handler that changes state, to the next render that reads that state back.
 * SelectedMeasure, SelectedQualifier, SelectedQualifierVM, FileToRemove and EditCriterion are
 * shared between windows and must be set before a window that reads them shows. Search criteria
 * saved in one window feed the product search whose paged results another window shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Json;
using System.Net.Mime;
using BlazorInputFile;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Options;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common;
using Telerik.Blazor.Components.Upload;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ExcelResponseDto = ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.ExcelResponseDto;
using System.Data;
using Telerik.Blazor.Components.Notification;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.ProjectWorkflow
{
  public partial class MeasureBuilderStepComponent : BaseComponent
  {
    /// <summary>
    /// Renders the measure list, then seven modal windows and a confirmation dialog, in that order.
    /// The sequence numbers are fixed per call site, so renders are diffed by position. Code added
    /// inside a branch or loop must take new constant numbers and must not reuse or compute them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      // Measure list
      builder.OpenElement(0, "div");
      // The Add Measure button sits inside the list's wrapper div, above the list view. Its
      // callback names this component as receiver, so this component is re-rendered once
      // AddNewMeasureOnClick returns, and any flag that handler set is read back by the windows
      // further down.
      builder.OpenComponent<TelerikButton>(1);
      builder.AddAttribute(2, "Class", "mb-1");
      builder.AddAttribute(3, "Icon", FontIcon.Plus);
      builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewMeasureOnClick));
      builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, "Add Measure")));
      builder.CloseComponent();
      // Whitespace text nodes such as this one reproduce the spacing a markup template would emit
      // between elements. They affect inline layout only and carry no data.
      builder.AddMarkupContent(7, "\r\n  ");
      builder.OpenComponent<TelerikListView<MeasureViewModel>>(8);
      builder.AddAttribute(9, "Class", "measure-list-max-height");
      // The list view gets Process.SelectedMeasures as its rows, and the item template reads the
      // same collection again for its checks. Every row's output therefore depends on the whole
      // list, not just on its own item.
      builder.AddAttribute(10, "Data", Process.SelectedMeasures);
      builder.AddAttribute(11, "Height", "auto");
      // The header labels four columns with xl widths 2, 2, 3 and 3, matching the first four cells
      // of each row. The fifth cell of a row holds the command buttons, takes the remaining 2 of
      // the 12 grid columns and has no header.
      builder.AddAttribute(12, "HeaderTemplate", (RenderFragment)(header =>
        header.AddMarkupContent(13, "<div class=\"row row-margin form-group\" style=\"margin-bottom: 0; padding-top: 5px; padding-left: 25px;\"><div class=\"col-sm-12 col-md-6 col-xl-2\"><label><strong>Status</strong></label></div>\r\n        <div class=\"col-sm-12 col-md-6 col-xl-2\"><label><strong>Estimated Value</strong></label></div>\r\n        <div class=\"col-sm-12 col-md-6 col-xl-3\"><label><strong>Name</strong></label></div>\r\n        <div class=\"col-sm-12 col-md-6 col-xl-3\"><label><strong>Additional Info</strong></label></div></div>")));
      // The template runs once per entry, and each run repeats the two list-wide checks below.
      // Only the first entry's Guid is tested. For a list of two entries whose first Guid is
      // empty, neither condition holds (the count is not 1, and the first Guid is empty), so every
      // row renders nothing. When the first Guid is set, every entry gets a full row, including
      // later entries with empty Guids.
      builder.AddAttribute(14, "Template", (RenderFragment<MeasureViewModel>)(measure => item =>
      {
        // A single entry with an empty Guid stands for "no measures yet" and shows the prompt row.
        // This row comes from the list template, so it only appears if the list holds that entry;
        // a list with no entries renders no rows at all.
        if (Process.SelectedMeasures.Count() == 1 && string.IsNullOrEmpty(Process.SelectedMeasures.First().Guid))
        {
          // The prompt is a self-contained full-width cell with no row wrapper, unlike the data
          // rows below.
          item.AddMarkupContent(15, "<div class=\"col-12\" style=\"text-align: center; margin: 6px 0;\"><span style=\"padding-top: 2px; vertical-align: middle; font-weight: bold;\">Add a measure in order to proceed.</span></div>");
        }
        else if (Process.SelectedMeasures.Count() > 0 && !string.IsNullOrEmpty(Process.SelectedMeasures.First().Guid))
        {
          // Each data row is a Bootstrap row holding five cells in header order: status, value,
          // name, additional info and commands.
          item.OpenElement(16, "div");
          item.AddAttribute(17, "class", "row row-margin form-group");
          item.AddAttribute(18, "style", "margin-bottom: 5px; padding-top: 5px; padding-left: 25px;");

          item.OpenElement(19, "div");
          item.AddAttribute(20, "class", "col-sm-12 col-md-6 col-xl-2");
          // IsComplete picks the badge. The two badges use different sequence numbers, so when the
          // flag flips between renders the diff swaps one markup block for the other instead of
          // patching the text in place.
          if (measure.IsComplete)
          {
            item.AddMarkupContent(21, "<span class=\"badge badge-display options-badge-display\" style=\"background-color: #4c8c2b; color: #FFFFFF;\">Complete</span>");
          }
          else
          {
            item.AddMarkupContent(22, "<span class=\"badge badge-display options-badge-display\" style=\"background-color: #B30000; color: #FFFFFF;\">Incomplete</span>");
          }
          item.CloseElement();
          item.AddMarkupContent(23, "\r\n          ");

          item.OpenElement(24, "div");
          item.AddAttribute(25, "class", "col-sm-12 col-md-6 col-xl-2");
          // When the base value differs from the processed total, both are shown as "$base
          // ($total)". For example, a base of 500 with a total of 350 shows "$ 500.00 ($350.00)".
          // The base format has a leading space, so a space follows the dollar sign.
          if (measure.BaseIncentiveValue != measure.ProcessedTotalIncentiveValue)
          {
            item.AddContent(26, $"${measure.BaseIncentiveValue: 0.00} (${measure.ProcessedTotalIncentiveValue:0.00})");
            // Constraint details are looked up only inside the branch where base and total differ.
            // If a measure has applied constraints but its two values are equal, only the total is
            // printed below and no icon appears.
            if (measure.ConstraintEvaluationResults != null && measure.ConstraintEvaluationResults.Count > 0)
            {
              // The red info icon appears only when at least one constraint was actually applied.
              // An empty result list, a null list, or a list with no applied entries shows the two
              // values with no explanation.
              if (measure.ConstraintEvaluationResults.Any(x => x.ConstraintApplied))
              {
                // The details of every applied constraint are joined with no separator into a
                // single title attribute, which the tooltip reads.
                string constraintDetails = "";
                // Only entries with ConstraintApplied set contribute. For example, three results
                // where the middle one is not applied and the other two carry the details "Cap"
                // and "Floor" produce the title "CapFloor".
                foreach (ConstraintEvaluationResultDto result in measure.ConstraintEvaluationResults.Where(x => x.ConstraintApplied))
                {
                  constraintDetails += result.Details;
                }
                // A tooltip is added for each row that has applied constraints. Each one targets
                // the shared ".tooltip-constraints" class, not only its own row.
                item.OpenComponent<TelerikTooltip>(27);
                item.AddAttribute(28, "TargetSelector", ".tooltip-constraints");
                item.CloseComponent();
                item.AddMarkupContent(29, "\r\n                ");
                // The span must keep the tooltip-constraints class, because the tooltip's
                // TargetSelector matches that class, and its title attribute holds the text the
                // tooltip shows. Renaming either side removes the hover text without any error.
                item.OpenElement(30, "span");
                item.AddAttribute(31, "style", "color: red;");
                item.AddAttribute(32, "class", "tooltip-constraints");
                item.AddAttribute(33, "title", constraintDetails);
                // The info-circle icon is the span's only content, so it is the visible element
                // the user hovers to see the details.
                item.OpenComponent<TelerikFontIcon>(34);
                item.AddAttribute(35, "Icon", FontIcon.InfoCircle);
                item.CloseComponent();
                item.CloseElement();
              }
            }
          }
          else
          {
            // Equal values are printed once. This format string has no leading space, so no space
            // follows the dollar sign: a total of 350 shows "$350.00".
            item.AddContent(36, $"${measure.ProcessedTotalIncentiveValue:0.00}");
          }
          item.CloseElement();
          item.AddMarkupContent(37, "\r\n          ");

          item.OpenElement(38, "div");
          item.AddAttribute(39, "class", "col-sm-12 col-md-6 col-xl-3");
          // AddContent writes a text node, so any markup characters in CardTitle are shown
          // literally instead of being parsed as HTML.
          item.AddContent(40, measure.CardTitle);
          item.CloseElement();
          item.AddMarkupContent(41, "\r\n          ");

          item.OpenElement(42, "div");
          item.AddAttribute(43, "class", "col-sm-12 col-md-6 col-xl-3");
          // SelectedItems is shown as plain text when it holds anything. A null or empty value
          // shows an italic Not Selected placeholder instead.
          if (!string.IsNullOrEmpty(measure.SelectedItems))
          {
            item.OpenElement(44, "span");
            item.AddContent(45, measure.SelectedItems);
            item.CloseElement();
          }
          else
          {
            item.AddMarkupContent(46, "<em>Not Selected</em>");
          }
          item.CloseElement();
          item.AddMarkupContent(47, "\r\n          ");

          item.OpenElement(48, "div");
          // The command cell is col-md-12 while the data cells are col-md-6. At medium width the
          // four data cells therefore sit two per line, and the Edit and Delete buttons take a
          // full-width line below them.
          item.AddAttribute(49, "class", "col-sm-12 col-md-12 col-xl-2");
          // Edit hands the list view's command event args to EditMeasureOnClick. Delete, below,
          // captures measure straight from the template closure instead, so the two buttons
          // identify their row in different ways.
          item.OpenComponent<ListViewCommandButton>(50);
          item.AddAttribute(51, "Class", "button-margin");
          item.AddAttribute(52, "Icon", FontIcon.Pencil);
          item.AddAttribute(53, "Title", "Edit Measure");
          item.AddAttribute(54, "OnClick", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, EditMeasureOnClick));
          item.AddAttribute(55, "ChildContent", (RenderFragment)(text => text.AddContent(56, "Edit")));
          item.CloseComponent();
          item.AddMarkupContent(57, "\r\n            ");
          item.OpenComponent<ListViewCommandButton>(58);
          item.AddAttribute(59, "Icon", FontIcon.Trash);
          item.AddAttribute(60, "Title", "Delete Measure");
          // Delete only records the measure and opens the confirmation. The actual removal happens
          // in RemoveMeasureConfirmation once the dialog finishes.
          item.AddAttribute(61, "OnClick", EventCallback.Factory.Create<ListViewCommandEventArgs>(this, _ =>
          {
            // Both assignments run in one synchronous handler, so the render that follows sees the
            // dialog visible and SelectedMeasure pointing at this row at the same time. The
            // dialog's message and loading state are both read from SelectedMeasure.
            IsRemoveOpportunityConfirmationVisible = true;
            SelectedMeasure = measure;
          }));
          item.AddAttribute(62, "ChildContent", (RenderFragment)(text => text.AddContent(63, "Delete")));
          item.CloseComponent();
          item.CloseElement();

          item.CloseElement();
        }
      }));
      // Closes the list view component and then the wrapper div opened at the start, so the Add
      // button and the list share one container.
      builder.CloseComponent();
      builder.CloseElement();
      builder.AddMarkupContent(64, "\r\n\r\n");

      // Add new measure window
      builder.OpenComponent<TelerikWindow>(65);
      // wizard-height is the class whose min-height the style block at the end computes from
      // SelectedMeasure.
      builder.AddAttribute(66, "Class", "wizard-height");
      builder.AddAttribute(67, "Modal", true);
      builder.AddAttribute(68, "Width", "65%");
      builder.AddAttribute(69, "Draggable", false);
      builder.AddAttribute(70, "Centered", true);
      builder.AddAttribute(71, "Visible", IsAddNewMeasureModalDialogVisible);
      builder.AddAttribute(72, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsAddNewMeasureModalDialogVisible = value));
      // The title appends the selected measure's card title when it has one. A card title of
      // "Lighting" gives "Add New Measure - Lighting", and an empty one gives "Add New Measure "
      // with a trailing space. SelectedMeasure must be non-null whenever this title renders.
      builder.AddAttribute(73, "WindowTitle", (RenderFragment)(title =>
        title.AddContent(74, "Add New Measure " + (!string.IsNullOrEmpty(SelectedMeasure.CardTitle) ? "- " + SelectedMeasure.CardTitle : string.Empty))));
      // The content is a method group converted to RenderFragment, so AddNewMeasureWindowContent
      // receives the builder and writes the window body itself.
      builder.AddAttribute(75, "WindowContent", (RenderFragment)AddNewMeasureWindowContent);
      // Sequence numbers jump from 75 to 699. The range in between presumably belongs to
      // AddNewMeasureWindowContent, so these numbers must stay above it.
      builder.AddAttribute(699, "WindowActions", (RenderFragment)(actions =>
      {
        // The Close action in the title bar only clears the flag and runs no save or reset logic.
        actions.OpenComponent<WindowAction>(700);
        actions.AddAttribute(701, "Name", "Close");
        actions.AddAttribute(702, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsAddNewMeasureModalDialogVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(703, "\r\n\r\n");

      // Product selection window
      builder.OpenComponent<TelerikWindow>(704);
      // This window's visibility lives on Process rather than on this component. When the window
      // hides itself, the change goes to PostEquipmentVisibleChangedHandler, while the title-bar
      // Close action further down assigns false to the flag directly.
      builder.AddAttribute(705, "Visible", Process.IsPostEquipmentWindowVisible);
      builder.AddAttribute(706, "Centered", true);
      builder.AddAttribute(707, "Modal", true);
      builder.AddAttribute(708, "VisibleChanged", EventCallback.Factory.Create<bool>(this, PostEquipmentVisibleChangedHandler));
      // The window is narrower while products load, because only a spinner is shown then.
      builder.AddAttribute(709, "Width", IsLoadingProducts ? "40%" : "90%");
      builder.AddAttribute(710, "Draggable", false);
      // The style block at the end gives equipment-modal a z-index of 100000, which raises this
      // window's stacking order.
      builder.AddAttribute(711, "Class", "mh-100 equipment-modal");
      builder.AddAttribute(712, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(713, "<strong>Select Product</strong>")));
      // The body branches on PostEquipmentIncentiveTemplateType. Only TopDownSystem builds the
      // search form. BottomUpSystem, Product and any other value render a one-word placeholder.
      builder.AddAttribute(714, "WindowContent", (RenderFragment)(content =>
      {
        // While products load, only the spinner renders and the rest of the window content is
        // skipped.
        if (IsLoadingProducts)
        {
          content.AddMarkupContent(715, "<div class=\"col-12 text-center\" style=\"font-size: 18px;\"><span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n        <span>Loading Products...</span></div>");
          // This return leaves only the content lambda, not BuildRenderTree, so the title and the
          // Close action still render around the spinner.
          return;
        }

        content.OpenElement(716, "div");
        content.AddAttribute(717, "class", "col-12");
        if (SelectedMeasure != null)
        {
          // The heading shows only when the selected measure's opportunity Guid matches one of the
          // qualified opportunities. Otherwise the column div is left empty.
          OpportunityViewModel opportunity = Process.QualifiedOpportunities.FirstOrDefault(x => x.Guid == SelectedMeasure.ProductOpportunityGuid);
          if (opportunity != null)
          {
            content.OpenElement(718, "label");
            content.OpenElement(719, "strong");
            // The heading joins the measure's card title and the matched opportunity's description
            // with a single space, in bold.
            content.AddContent(720, SelectedMeasure.CardTitle + " " + opportunity.Description);
            content.CloseElement();
            content.CloseElement();
          }
        }
        content.CloseElement();

        // The TopDownSystem form is a col-12 wrapper that holds a row of labeled controls, then
        // the criteria list, the results, the pager and a Cancel button.
        if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.TopDownSystem)
        {
          // An empty col-1 div precedes the form as a spacer.
          content.AddMarkupContent(721, "<div class=\"col-1\"></div>\r\n        ");
          content.OpenElement(722, "div");
          content.AddAttribute(723, "class", "col-12");
          content.OpenElement(724, "div");
          content.AddAttribute(725, "class", "row");
          content.AddAttribute(726, "style", "padding-left:15px;");

          // HideQPLSearch removes the scope-specific ID box. The same flag is passed to each
          // result card as HideQplHeaderText, so both settings follow one switch.
          if (!Channel.ProjectBuildStyle.StaticStyle.HideQPLSearch)
          {
            // Each known scope has its own ID label. Any other scope takes a configurable label
            // and falls back to "QPL ID" when that label is null or empty.
            string scopeIdLabel = PostEquipmentScope switch
            {
              SearchCriteriaScopeDto.Dlc => "DLC ID",
              SearchCriteriaScopeDto.EnergyStar => "ENERGY STAR ID",
              SearchCriteriaScopeDto.Ahri => "AHRI Number",
              _ => DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchQplIdLabel")
            };
            if (string.IsNullOrEmpty(scopeIdLabel))
            {
              scopeIdLabel = "QPL ID";
            }
            content.OpenElement(727, "div");
            content.AddAttribute(728, "class", "postEquipment-control-padding");
            content.OpenElement(729, "div");
            content.AddAttribute(730, "class", "row");
            content.OpenElement(731, "div");
            content.AddAttribute(732, "class", "l-postequipment-label-content");
            content.OpenElement(733, "b");
            content.OpenElement(734, "label");
            content.AddContent(735, scopeIdLabel);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(736, "\r\n                ");
            content.OpenElement(737, "div");
            content.AddAttribute(738, "class", "row");
            content.OpenElement(739, "div");
            content.AddAttribute(740, "class", "l-postequipment-data-content");
            content.OpenComponent<TelerikTextBox>(741);
            content.AddAttribute(742, "Width", "100%");
            // The text box title uses the configured label even when the visible label above is
            // scope specific. For the Dlc scope the label reads "DLC ID", while the hover title is
            // the configured text.
            content.AddAttribute(743, "Title", DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchQplIdLabel"));
            content.AddAttribute(744, "Value", PostEquipmentScopeId);
            // Only this handler awaits the search. The manufacturer, model, switch and
            // remove-criterion handlers start the search without awaiting it, so an exception
            // thrown there is not observed.
            content.AddAttribute(745, "ValueChanged", EventCallback.Factory.Create<string>(this, async val =>
            {
              // The value is stored before the search starts, so the search reads the new ID
              // rather than the previous one. The framework awaits this lambda's task, so the
              // component renders again once the search completes.
              PostEquipmentScopeId = val;
              await PostEquipmentSearchOnChangeHandler();
            }));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
          }

          // Manufacturer
          content.OpenElement(746, "div");
          content.AddAttribute(747, "class", "postEquipment-control-padding");
          content.OpenElement(748, "div");
          content.AddAttribute(749, "class", "row");
          content.OpenElement(750, "div");
          content.AddAttribute(751, "class", "l-postequipment-label-content");
          content.OpenElement(752, "b");
          content.OpenElement(753, "label");
          content.AddContent(754, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchManufacturerLabel"));
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(755, "\r\n              ");
          content.OpenElement(756, "div");
          content.AddAttribute(757, "class", "row");
          content.OpenElement(758, "div");
          content.AddAttribute(759, "class", "l-postequipment-data-content");
          // Both type arguments are string, so PostEquipmentManufacturers is a plain list of names
          // and the selected name is itself the value.
          content.OpenComponent<TelerikComboBox<string, string>>(760);
          content.AddAttribute(761, "Width", "300px");
          content.AddAttribute(762, "Data", PostEquipmentManufacturers);
          content.AddAttribute(763, "Value", PostEquipmentManufacturer);
          content.AddAttribute(764, "ValueChanged", EventCallback.Factory.Create<string>(this, val =>
          {
            // As with the ID box, the field is set first, so the search started on the next line
            // sees the new manufacturer.
            PostEquipmentManufacturer = val;
            PostEquipmentSearchOnChangeHandler();
          }));
          content.CloseComponent();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(765, "\r\n            ");

          // Model
          content.OpenElement(766, "div");
          content.AddAttribute(767, "class", "postEquipment-control-padding");
          content.OpenElement(768, "div");
          content.AddAttribute(769, "class", "row");
          content.OpenElement(770, "div");
          content.AddAttribute(771, "class", "l-postequipment-label-content");
          content.OpenElement(772, "b");
          content.OpenElement(773, "label");
          content.AddContent(774, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchModelLabel"));
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(775, "\r\n              ");
          content.OpenElement(776, "div");
          content.AddAttribute(777, "class", "row");
          content.OpenElement(778, "div");
          content.AddAttribute(779, "class", "l-postequipment-data-content");
          content.OpenComponent<TelerikTextBox>(780);
          content.AddAttribute(781, "Width", "100%");
          content.AddAttribute(782, "Title", DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchModelLabel"));
          content.AddAttribute(783, "Value", PostEquipmentModel);
          content.AddAttribute(784, "ValueChanged", EventCallback.Factory.Create<string>(this, val =>
          {
            // The model is free text. Each change the text box reports sets the field and then
            // starts a new search.
            PostEquipmentModel = val;
            PostEquipmentSearchOnChangeHandler();
          }));
          content.CloseComponent();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(785, "\r\n            ");

          // Only qualified equipment
          content.OpenElement(786, "div");
          content.AddAttribute(787, "class", "postEquipment-control-padding");
          content.OpenElement(788, "div");
          content.AddAttribute(789, "class", "row mr-0");
          content.OpenElement(790, "div");
          content.AddAttribute(791, "class", "l-postequipment-label-content");
          content.OpenElement(792, "b");
          content.OpenElement(793, "label");
          content.AddContent(794, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchIncludeQualifiedEquipmentLabel"));
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(795, "\r\n              ");
          content.OpenElement(796, "div");
          content.AddAttribute(797, "class", "row mr-0");
          content.OpenElement(798, "div");
          content.AddAttribute(799, "class", "l-postequipment-data-content");
          // The switch shows Yes and No labels. Toggling it stores the new bool and starts a
          // search, just as the text inputs do.
          content.OpenComponent<TelerikSwitch<bool>>(800);
          content.AddAttribute(801, "Value", PostEquipmentOnlyIncludeQualifiedEquipment);
          content.AddAttribute(802, "OffLabel", "No");
          content.AddAttribute(803, "OnLabel", "Yes");
          content.AddAttribute(804, "ValueChanged", EventCallback.Factory.Create<bool>(this, val =>
          {
            PostEquipmentOnlyIncludeQualifiedEquipment = val;
            PostEquipmentSearchOnChangeHandler();
          }));
          content.CloseComponent();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(805, "\r\n            ");

          // Add search criteria
          content.OpenElement(806, "div");
          content.AddAttribute(807, "class", "postEquipment-control-padding");
          // An empty label row holding a non-breaking space keeps this button level with the
          // controls that have real labels beside it. The Search button and the 100-result warning
          // repeat the same spacer.
          content.AddMarkupContent(808, "<div class=\"row\"><div class=\"l-postequipment-label-content\"><b><label>&nbsp;</label></b></div></div>\r\n              ");
          content.OpenElement(809, "div");
          content.AddAttribute(810, "class", "row");
          content.OpenElement(811, "div");
          content.AddAttribute(812, "class", "l-postequipment-data-content");
          // The button text comes from the same configured label as the criterion window's title,
          // so both show the same wording.
          content.OpenComponent<TelerikButton>(813);
          content.AddAttribute(814, "Icon", FontIcon.Plus);
          content.AddAttribute(815, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSearchCriteriaOnClickHandler));
          content.AddAttribute(816, "ChildContent", (RenderFragment)(text =>
            text.AddContent(817, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchCriteriaLabel"))));
          content.CloseComponent();
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();

          // The Search button appears only when searching does not already run on every change.
          if (!Channel.ProjectBuildStyle.AutoSearchEquipmentOnChange)
          {
            content.OpenElement(818, "div");
            content.AddAttribute(819, "class", "postEquipment-control-padding");
            content.AddMarkupContent(820, "<div class=\"row\"><div class=\"l-postequipment-label-content\"><b><label>&nbsp;</label></b></div></div>\r\n                ");
            content.OpenElement(821, "div");
            content.AddAttribute(822, "class", "row");
            content.OpenElement(823, "div");
            content.AddAttribute(824, "class", "l-postequipment-data-content");
            // This is the one control that searches without a value change. It calls
            // PostEquipmentSearchButtonOnClickHandler.
            content.OpenComponent<TelerikButton>(825);
            content.AddAttribute(826, "Class", "k-button-primary");
            content.AddAttribute(827, "Icon", FontIcon.Search);
            content.AddAttribute(828, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PostEquipmentSearchButtonOnClickHandler));
            content.AddAttribute(829, "ChildContent", (RenderFragment)(text => text.AddContent(830, "Search")));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
          }

          // The warning uses 100 as its threshold, so it shows at 100 or more results, not above
          // 100. If the search caps its results at 100, this text cannot tell that apart from an
          // exact count of 100.
          if (PostEquipmentSystemConfigurationWithValueDtos.Count >= 100)
          {
            content.AddMarkupContent(831, "<div class=\"postEquipment-control-padding\"><div class=\"row\"><div class=\"l-postequipment-label-content\"><b><label>&nbsp;</label></b></div></div>\r\n                <div class=\"row\"><div class=\"l-postequipment-data-content\"><label><b>More than 100 results were found. Add additional criteria to filter results.</b></label></div></div></div>");
          }
          // This closes the row of controls opened above. The col-12 wrapper stays open until
          // after the Cancel button.
          content.CloseElement();
          content.AddMarkupContent(832, "\r\n\r\n          ");

          // Additional criteria
          content.OpenElement(833, "div");
          content.AddAttribute(834, "class", "row");
          // Each criterion has a remove button that takes it out of AdditionalCriteria and
          // searches again.
          foreach (AdditionalCriterion criterion in AdditionalCriteria)
          {
            // Each criterion renders with the same sequence numbers and no key. After a removal
            // the diff matches rows by position, so it updates the text of the rows that follow
            // rather than deleting that exact row.
            content.OpenElement(835, "div");
            content.AddAttribute(836, "style", "padding-left:45px;");
            content.AddMarkupContent(837, "<div class=\"row\"><div><b><label>&nbsp;</label></b></div></div>\r\n                ");
            content.OpenElement(838, "div");
            content.AddAttribute(839, "class", "row");
            content.OpenElement(840, "div");
            content.OpenElement(841, "strong");
            // A criterion shows as "PropertyName Operator Value" with single spaces and the name
            // and value in bold. For example, the name Watts, the operator > and the value 50 show
            // as "Watts > 50".
            content.AddContent(842, criterion.PropertyName);
            content.CloseElement();
            content.AddContent(843, " ");
            content.AddContent(844, criterion.Operator);
            content.AddContent(845, " ");
            content.OpenElement(846, "strong");
            // Save in the criterion window adds a criterion only once its Value is set or
            // defaulted to 0, which is what lets ToString be called here without a null check for
            // those criteria.
            content.AddContent(847, criterion.Value.ToString());
            content.CloseElement();
            content.OpenComponent<TelerikButton>(848);
            content.AddAttribute(849, "Icon", FontIcon.Trash);
            content.AddAttribute(850, "Class", "transparent-button");
            content.AddAttribute(851, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
            {
              // This removes the criterion from the list that is being enumerated during render.
              // That is safe only because the click runs after the render loop has finished.
              AdditionalCriteria.Remove(criterion);
              PostEquipmentSearchOnChangeHandler();
            }));
            content.CloseComponent();
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();
          }
          content.CloseElement();

          // "No Results Found" is hidden during a search, so it does not flash while results are
          // still loading.
          if (PostEquipmentSystemConfigurationWithValueDtos == null || PostEquipmentSystemConfigurationWithValueDtos.Count() == 0)
          {
            if (!IsSearching)
            {
              content.AddMarkupContent(852, "<div class=\"row\" style=\"padding-left:15px;padding-top:10px;\"><label><b>No Results Found</b></label></div>");
            }
          }

          // Search results
          content.OpenElement(853, "div");
          content.AddAttribute(854, "class", "row");
          content.OpenElement(855, "div");
          content.AddAttribute(856, "class", "col-12");
          content.OpenElement(857, "div");
          content.AddAttribute(858, "class", "l-postequipment-grid-content");
          content.OpenElement(859, "div");
          content.AddAttribute(860, "style", "height: 400px; overflow-y: auto; overflow-x: hidden");
          // The results area has a fixed height of 400px with vertical scrolling. While
          // IsSearching is true it holds a spinner instead of cards.
          if (!IsSearching)
          {
            // Pages are 1-based. For example, with page 3 and a page size of 10, results 21 to 30
            // are shown (20 are skipped, 10 taken).
            List<SystemConfigurationWithValueDto> pageResults = PostEquipmentSystemConfigurationWithValueDtos
              .Skip((PostEquipmentSearchResultsPage - 1) * PostEquipmentSearchResultsPageSize)
              .Take(PostEquipmentSearchResultsPageSize)
              .ToList();
            // Only the slice for the current page is turned into cards. The full list stays in
            // PostEquipmentSystemConfigurationWithValueDtos and supplies the pager's total.
            foreach (SystemConfigurationWithValueDto systemConfiguration in pageResults)
            {
              // Each card starts collapsed. Choosing a configuration in a card raises
              // SystemConfigurationSelected, which goes to SelectPostEquipmentOnClickHandler.
              content.OpenComponent<SearchResultCard>(861);
              content.AddAttribute(862, "SystemConfiguration", systemConfiguration);
              content.AddAttribute(863, "EquipmentSearchResultStyles", EquipmentSearchResultStyles);
              content.AddAttribute(864, "Mappings", PropertyMappings);
              content.AddAttribute(865, "SystemConfigurationSelected", EventCallback.Factory.Create<SystemConfigurationWithValueDto>(this, SelectPostEquipmentOnClickHandler));
              content.AddAttribute(866, "IsExpanded", false);
              content.AddAttribute(867, "HideQplHeaderText", Channel.ProjectBuildStyle.StaticStyle.HideQPLSearch);
              content.CloseComponent();
            }
          }
          else
          {
            content.AddMarkupContent(868, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n                      <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Updating results...</div></div>");
          }
          content.CloseElement();
          // The pager is hidden during a search along with the cards, so it is not shown next to
          // the spinner.
          if (!IsSearching)
          {
            content.OpenElement(869, "div");
            content.AddAttribute(870, "id", "large-pager");
            content.OpenComponent<TelerikPager>(871);
            // The total count is read without a null check, although the check above allows for a
            // null list. So this list is expected to be non-null by the time rendering reaches
            // this point.
            content.AddAttribute(872, "Total", PostEquipmentSystemConfigurationWithValueDtos.Count);
            content.AddAttribute(873, "PageSize", PostEquipmentSearchResultsPageSize);
            content.AddAttribute(874, "Page", PostEquipmentSearchResultsPage);
            // Only the page number is stored. The Skip and Take slice above is recomputed from it
            // on the next render, so moving to page 2 with a page size of 10 shows results 11 to
            // 20.
            content.AddAttribute(875, "PageChanged", EventCallback.Factory.Create<int>(this, value => PostEquipmentSearchResultsPage = value));
            content.CloseComponent();
            content.CloseElement();
          }
          content.CloseElement();
          content.CloseElement();
          content.CloseElement();
          content.AddMarkupContent(876, "\r\n          ");

          // The Cancel button sits outside the scrolling results, so it stays in view however long
          // the result list is.
          content.OpenElement(877, "div");
          content.AddAttribute(878, "class", "row");
          content.OpenElement(879, "div");
          content.AddAttribute(880, "class", "l-postequipment-label-content");
          content.OpenComponent<TelerikButton>(881);
          content.AddAttribute(882, "Class", "k-button-primary");
          content.AddAttribute(883, "Icon", FontIcon.Cancel);
          // Cancel runs CancelPostEquipmentOnClickHandler. This line itself does not change
          // Process.IsPostEquipmentWindowVisible.
          content.AddAttribute(884, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelPostEquipmentOnClickHandler));
          content.AddAttribute(885, "ChildContent", (RenderFragment)(text => text.AddContent(886, "Cancel")));
          content.CloseComponent();
          content.CloseElement();
          content.CloseElement();
          // This closes the col-12 wrapper opened for the form, so the criteria list, results,
          // pager and Cancel button all sit inside it.
          content.CloseElement();
        }
        else if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.BottomUpSystem)
        {
          // For BottomUpSystem, and for Product and unknown types below, the window shows only a
          // label, so no search controls, results or Cancel button appear.
          content.AddMarkupContent(887, "<div>Bottom Up System</div>");
        }
        else if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.Product)
        {
          content.AddMarkupContent(888, "<div>Product</div>");
        }
        else
        {
          content.AddMarkupContent(889, "<div>Unknown</div>");
        }
      }));
      builder.AddAttribute(890, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(891);
        actions.AddAttribute(892, "Name", "Close");
        // The title-bar Close assigns false to the Process flag directly, without going through
        // PostEquipmentVisibleChangedHandler.
        actions.AddAttribute(893, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Process.IsPostEquipmentWindowVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(894, "\r\n\r\n");

      // Search criterion window
      builder.OpenComponent<TelerikWindow>(895);
      // This window has a Visible value but no VisibleChanged callback and no title-bar actions,
      // so only the Save and Cancel buttons inside it change IsAddSearchCriterionWindowVisible.
      builder.AddAttribute(896, "Visible", IsAddSearchCriterionWindowVisible);
      builder.AddAttribute(897, "Draggable", false);
      builder.AddAttribute(898, "Modal", true);
      builder.AddAttribute(899, "Class", "responsive-window");
      builder.AddAttribute(900, "WindowTitle", (RenderFragment)(title =>
      {
        title.OpenElement(901, "strong");
        title.AddContent(902, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentSearchCriteriaLabel"));
        title.CloseElement();
      }));
      builder.AddAttribute(903, "WindowContent", (RenderFragment)(content =>
      {
        // Like the product window, only the TopDownSystem type gets a working form here.
        if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.TopDownSystem)
        {
          content.OpenElement(904, "div");
          content.AddAttribute(905, "class", "row");
          // With no criterion being edited, only the property picker shows. Choosing a property
          // goes through CreateAdditionalCriterion, which is expected to set EditCriterion.
          if (EditCriterion == null)
          {
            content.OpenElement(906, "div");
            content.AddAttribute(907, "class", "l-postequipment-data-content");
            // TextField and ValueField are both bound to Name, so the value passed to
            // CreateAdditionalCriterion is the chosen property's name. No Value attribute is given
            // to this list.
            content.OpenComponent<TelerikDropDownList<SystemTypePropertyDto, string>>(908);
            content.AddAttribute(909, "Width", "350px");
            content.AddAttribute(910, "Data", AvailableProperties);
            content.AddAttribute(911, "TextField", "Name");
            content.AddAttribute(912, "ValueField", "Name");
            content.AddAttribute(913, "ValueChanged", EventCallback.Factory.Create<string>(this, v =>
            {
              CreateAdditionalCriterion(v);
            }));
            content.CloseComponent();
            content.CloseElement();
          }
          else
          {
            content.OpenElement(914, "div");
            content.AddAttribute(915, "class", "l-postequipment-data-content");
            content.AddAttribute(916, "style", "width:50px");
            content.OpenElement(917, "strong");
            // Once a criterion exists, its property is fixed and shown as bold text. Only the
            // operator and the value can still change.
            content.AddContent(918, EditCriterion.PropertyName);
            content.CloseElement();
            content.CloseElement();
            content.AddMarkupContent(919, "\r\n          ");

            content.OpenElement(920, "div");
            content.AddAttribute(921, "class", "l-postequipment-data-content");
            // Each editor passes Value, ValueChanged and a ValueExpression that all point at the
            // same EditCriterion member. Blazor inputs use this trio for two-way binding and to
            // identify the field.
            Expression<Func<string>> operatorExpression = () => EditCriterion.Operator;
            content.OpenComponent<TelerikDropDownList<string, string>>(922);
            content.AddAttribute(923, "Width", "100px");
            // The operator list comes from the criterion itself, so each property can offer its
            // own operators.
            content.AddAttribute(924, "Data", EditCriterion.AvailableOperators);
            content.AddAttribute(925, "Value", EditCriterion.Operator);
            content.AddAttribute(926, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditCriterion.Operator = value));
            content.AddAttribute(927, "ValueExpression", operatorExpression);
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(928, "div");
            content.AddAttribute(929, "class", "l-postequipment-data-content");
            // The property type is compared in lower case, so "Number" and "number" match the same
            // way. Types other than string, number, enumeration and boolean get no value editor.
            string propertyType = EditCriterion.PropertyType.ToLower();
            // Strings use a free text box, numbers a decimal box without spinner arrows, and
            // enumerations and booleans a drop-down of EditCriterion.Options. All editors except
            // the number editor write to AsString.
            if (propertyType == "string")
            {
              Expression<Func<string>> stringExpression = () => EditCriterion.AsString;
              content.OpenComponent<TelerikTextBox>(930);
              content.AddAttribute(931, "Value", EditCriterion.AsString);
              content.AddAttribute(932, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditCriterion.AsString = value));
              content.AddAttribute(933, "ValueExpression", stringExpression);
              content.CloseComponent();
            }
            else if (propertyType == "number")
            {
              // Numbers bind as decimal through AsNumber, so the value editor never yields a
              // fractional type other than decimal.
              Expression<Func<decimal>> numberExpression = () => EditCriterion.AsNumber;
              content.OpenComponent<TelerikNumericTextBox<decimal>>(934);
              content.AddAttribute(935, "Arrows", false);
              content.AddAttribute(936, "Value", EditCriterion.AsNumber);
              content.AddAttribute(937, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => EditCriterion.AsNumber = value));
              content.AddAttribute(938, "ValueExpression", numberExpression);
              content.CloseComponent();
            }
            else if (propertyType == "enumeration" || propertyType == "boolean")
            {
              // Booleans are picked from Options as strings, like enumerations, rather than
              // through a switch.
              Expression<Func<string>> optionExpression = () => EditCriterion.AsString;
              content.OpenComponent<TelerikDropDownList<string, string>>(939);
              content.AddAttribute(940, "Width", "350px");
              content.AddAttribute(941, "Data", EditCriterion.Options);
              content.AddAttribute(942, "Value", EditCriterion.AsString);
              content.AddAttribute(943, "ValueChanged", EventCallback.Factory.Create<string>(this, value => EditCriterion.AsString = value));
              content.AddAttribute(944, "ValueExpression", optionExpression);
              content.CloseComponent();
            }
            content.CloseElement();
          }
          content.CloseElement();
          // A line break separates the editors from the error label and the buttons.
          content.AddMarkupContent(945, "\r\n      <br>");

          // The error label appears whenever AddSearchCriterionErrorMessage is non-empty. Save
          // sets it when a criterion that is not a number has no value.
          if (!string.IsNullOrEmpty(AddSearchCriterionErrorMessage))
          {
            content.OpenElement(946, "label");
            content.AddAttribute(947, "style", "color:red");
            content.AddContent(948, AddSearchCriterionErrorMessage);
            content.CloseElement();
          }

          content.OpenElement(949, "div");
          content.AddAttribute(950, "class", "row");
          content.AddAttribute(951, "style", "padding-left:15px;");
          // The Save button exists only once a criterion is being edited, so while only the
          // property picker is shown the window offers just Cancel.
          if (EditCriterion != null)
          {
            content.OpenComponent<TelerikButton>(952);
            content.AddAttribute(953, "Class", "k-button-primary");
            content.AddAttribute(954, "Icon", FontIcon.Save);
            content.AddAttribute(955, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
            {
              // The criterion being replaced is removed first, so that an edit does not leave the
              // old copy in the list. Note that if validation then fails, it has already been
              // removed.
              if (SelectedCriterion != null)
              {
                AdditionalCriteria.Remove(SelectedCriterion);
              }
              // A missing value defaults to 0 for numeric criteria. Every other type requires a
              // value, and the window stays open with an error.
              if (EditCriterion.Value == null)
              {
                // For example, a number criterion saved with no value is stored with Value 0 and
                // added. A string criterion with no value stays out of the list, and the window
                // stays open.
                if (EditCriterion.PropertyType.ToLower() == "number")
                {
                  EditCriterion.Value = 0;
                }
                else
                {
                  AddSearchCriterionErrorMessage = "A value is required for the filter criterion.";
                  return;
                }
              }
              // The criterion is added before the search runs, so the new search includes it.
              AdditionalCriteria.Add(EditCriterion);
              PostEquipmentSearchOnChangeHandler();
              // The window is hidden right after the search is started, not after the search
              // finishes.
              IsAddSearchCriterionWindowVisible = false;
            }));
            content.AddAttribute(956, "ChildContent", (RenderFragment)(text => text.AddContent(957, "Save")));
            content.CloseComponent();
          }
          content.AddMarkupContent(958, "        &nbsp;\r\n        ");
          content.OpenComponent<TelerikButton>(959);
          content.AddAttribute(960, "Class", "k-button-primary");
          content.AddAttribute(961, "Icon", FontIcon.Cancel);
          // Cancel only hides the window. EditCriterion, SelectedCriterion and the error message
          // keep their values for the next time the window opens.
          content.AddAttribute(962, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsAddSearchCriterionWindowVisible = false));
          content.AddAttribute(963, "ChildContent", (RenderFragment)(text => text.AddContent(964, "Cancel")));
          content.CloseComponent();
          content.CloseElement();
        }
        else if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.BottomUpSystem)
        {
          content.AddMarkupContent(965, "<div>Bottom Up System</div>");
        }
        else if (PostEquipmentIncentiveTemplateType == IncentiveTemplateTypeDto.Product)
        {
          content.AddMarkupContent(966, "<div>Product</div>");
        }
        else
        {
          content.AddMarkupContent(967, "<div>Unknown</div>");
        }
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(968, "\r\n\r\n");

      // Document upload window
      builder.OpenComponent<TelerikWindow>(969);
      builder.AddAttribute(970, "Width", "40%");
      builder.AddAttribute(971, "Modal", true);
      builder.AddAttribute(972, "Visible", IsDocumentUploadVisible);
      builder.AddAttribute(973, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsDocumentUploadVisible = value));
      builder.AddAttribute(974, "WindowTitle", (RenderFragment)(title => title.AddContent(975, "Upload Documents")));
      builder.AddAttribute(976, "WindowContent", (RenderFragment)(content =>
      {
        content.OpenElement(977, "div");
        content.AddAttribute(978, "class", "col-12 p-0");
        content.OpenElement(979, "div");
        // The drop zone's class is "dropzone", then DropClass, then "rounded". HandleDragEnter and
        // HandleDragLeave are wired to the file input's drag events.
        content.AddAttribute(980, "class", "dropzone " + DropClass + " rounded");
        content.OpenComponent<BlazorInputFile.InputFile>(981);
        // multiple lets the user pick several files at once. The whole array goes to
        // OnDocumentUploadHandler in one call.
        content.AddAttribute(982, "multiple", true);
        content.AddAttribute(983, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
        content.AddAttribute(984, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
        content.AddAttribute(985, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, async files =>
        {
          // Uploads go to SelectedQualifierVM. Its ErrorMessage is read below without a null
          // check, so it must be set before this window renders.
          await OnDocumentUploadHandler(files, SelectedQualifierVM);
        }));
        content.CloseComponent();
        content.AddMarkupContent(986, "\r\n        Drag and drop or click to Upload file(s).\r\n      ");
        content.CloseElement();
        content.CloseElement();
        content.AddMarkupContent(987, "\r\n    ");

        content.OpenElement(988, "div");
        content.AddAttribute(989, "class", "row form-group mt-2");
        content.OpenElement(990, "div");
        content.AddAttribute(991, "class", "col-12");
        // Done only hides the window. Uploads start from OnChange, not from this button, and the
        // button is disabled with a spinner label while IsUpdatingDocument is true.
        content.OpenComponent<TelerikButton>(992);
        content.AddAttribute(993, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsDocumentUploadVisible = false));
        content.AddAttribute(994, "Enabled", !IsUpdatingDocument);
        content.AddAttribute(995, "ChildContent", (RenderFragment)(text =>
        {
          if (IsUpdatingDocument)
          {
            text.AddMarkupContent(996, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
            text.AddMarkupContent(997, "<span>Uploading...</span>");
          }
          else
          {
            text.AddMarkupContent(998, "<span>Done</span>");
          }
        }));
        content.CloseComponent();
        content.AddMarkupContent(999, "\r\n        &nbsp;\r\n");
        if (!string.IsNullOrEmpty(SelectedQualifierVM.ErrorMessage))
        {
          content.OpenComponent<InputValidationError>(1000);
          content.AddAttribute(1001, "Icon", FontIcon.XCircle);
          content.AddAttribute(1002, "ErrorMessage", SelectedQualifierVM.ErrorMessage);
          content.CloseComponent();
        }
        content.CloseElement();
        content.CloseElement();
      }));
      builder.AddAttribute(1003, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(1004);
        actions.AddAttribute(1005, "Name", "Close");
        actions.AddAttribute(1006, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsDocumentUploadVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(1007, "\r\n\r\n");

      // Document remove window
      builder.OpenComponent<TelerikWindow>(1008);
      builder.AddAttribute(1009, "Width", "40%");
      builder.AddAttribute(1010, "Modal", true);
      builder.AddAttribute(1011, "Visible", IsDocumentRemoveDialogVisible);
      builder.AddAttribute(1012, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsDocumentRemoveDialogVisible = value));
      builder.AddAttribute(1013, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(1014, "\r\n    Remove Document\r\n  ")));
      builder.AddAttribute(1015, "WindowContent", (RenderFragment)(content =>
      {
        content.OpenElement(1016, "div");
        content.AddAttribute(1017, "class", "row form-group");
        content.OpenElement(1018, "div");
        content.AddAttribute(1019, "class", "col-12");
        // FileToRemove is joined inside quotes, so a null value shows as empty quotes.
        content.AddContent(1020, "Are you sure you want to remove document '" + FileToRemove + "'?");
        content.CloseElement();
        content.CloseElement();
        content.AddMarkupContent(1021, "\r\n    ");

        content.OpenElement(1022, "div");
        content.AddAttribute(1023, "class", "row form-group");
        content.OpenElement(1024, "div");
        content.AddAttribute(1025, "class", "col-12");
        content.OpenComponent<TelerikButton>(1026);
        content.AddAttribute(1027, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsDocumentRemoveDialogVisible = false));
        // Both buttons are disabled while IsUpdatingDocument is true. The title-bar Close action
        // has no Enabled setting and stays available.
        content.AddAttribute(1028, "Enabled", !IsUpdatingDocument);
        content.AddAttribute(1029, "ChildContent", (RenderFragment)(text => text.AddContent(1030, "Cancel")));
        content.CloseComponent();
        content.AddMarkupContent(1031, "\r\n        ");
        content.OpenComponent<TelerikButton>(1032);
        content.AddAttribute(1033, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
        {
          // This lambda does not clear IsDocumentRemoveDialogVisible, so the window stays open
          // unless something else hides it.
          await RemoveDocumentHandler(SelectedQualifierVM, FileToRemove);
        }));
        content.AddAttribute(1034, "Enabled", !IsUpdatingDocument);
        content.AddAttribute(1035, "ChildContent", (RenderFragment)(text =>
        {
          if (IsUpdatingDocument)
          {
            text.AddMarkupContent(1036, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
            text.AddMarkupContent(1037, "<span>Confirming...</span>");
          }
          else
          {
            text.AddMarkupContent(1038, "<span>Confirm</span>");
          }
        }));
        content.CloseComponent();
        content.CloseElement();
        content.CloseElement();
      }));
      builder.AddAttribute(1039, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(1040);
        actions.AddAttribute(1041, "Name", "Close");
        actions.AddAttribute(1042, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsDocumentRemoveDialogVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(1043, "\r\n\r\n");

      // Confirm measure change window
      builder.OpenComponent<TelerikWindow>(1044);
      builder.AddAttribute(1045, "Width", "40%");
      builder.AddAttribute(1046, "Modal", true);
      builder.AddAttribute(1047, "Visible", IsConfirmMeasureChangeDialogVisible);
      builder.AddAttribute(1048, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsConfirmMeasureChangeDialogVisible = value));
      builder.AddAttribute(1049, "WindowTitle", (RenderFragment)(title => title.AddContent(1050, "Confirm Measure Change")));
      builder.AddAttribute(1051, "WindowContent", (RenderFragment)(content =>
      {
        content.OpenElement(1052, "div");
        content.AddAttribute(1053, "class", "row form-group");
        content.OpenElement(1054, "div");
        content.AddAttribute(1055, "class", "col-12");
        // The message reads SelectedMeasure.CardTitle directly, so a measure must be selected
        // before this window shows.
        content.AddContent(1056, "Selecting a new measure will delete all data tied to " + SelectedMeasure.CardTitle + ". Do you wish to continue?");
        content.CloseElement();
        content.CloseElement();
        content.AddMarkupContent(1057, "\r\n    ");

        content.OpenElement(1058, "div");
        content.AddAttribute(1059, "class", "row form-group");
        content.OpenElement(1060, "div");
        content.AddAttribute(1061, "class", "col-12");
        content.OpenComponent<TelerikButton>(1062);
        content.AddAttribute(1063, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ =>
        {
          // Cancel restores the opportunity Guid kept in BackUpProductOpportunityGuid, which
          // undoes the pending change.
          SelectedMeasure.ProductOpportunityGuid = SelectedMeasure.BackUpProductOpportunityGuid;
          IsConfirmMeasureChangeDialogVisible = false;
        }));
        content.AddAttribute(1064, "ChildContent", (RenderFragment)(text => text.AddContent(1065, "Cancel")));
        content.CloseComponent();
        content.AddMarkupContent(1066, "\r\n        ");
        content.OpenComponent<TelerikButton>(1067);
        // The Continue button has no Enabled binding. Only its label changes, to a spinner and
        // "Validating...", while IsLoadingNewMeasure is true.
        content.AddAttribute(1068, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
        {
          // The overwrite flag is set before OverwriteMeasure runs, which presumably reads it.
          SelectedMeasure.OverwriteMeasure = true;
          // This lambda itself leaves IsConfirmMeasureChangeDialogVisible unchanged after
          // OverwriteMeasure returns.
          await OverwriteMeasure();
        }));
        content.AddAttribute(1069, "ChildContent", (RenderFragment)(text =>
        {
          if (IsLoadingNewMeasure)
          {
            text.AddMarkupContent(1070, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n            ");
            text.AddMarkupContent(1071, "<span>Validating...</span>");
          }
          else
          {
            text.AddMarkupContent(1072, "<span>Continue</span>");
          }
        }));
        content.CloseComponent();
        content.CloseElement();
        content.CloseElement();
      }));
      builder.AddAttribute(1073, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(1074);
        actions.AddAttribute(1075, "Name", "Close");
        actions.AddAttribute(1076, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsConfirmMeasureChangeDialogVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(1077, "\r\n\r\n");

      // Qualifier document upload window
      builder.OpenComponent<TelerikWindow>(1078);
      builder.AddAttribute(1079, "Width", "40%");
      builder.AddAttribute(1080, "Modal", true);
      builder.AddAttribute(1081, "Visible", IsDocumentQualifierUploadVisible);
      builder.AddAttribute(1082, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsDocumentQualifierUploadVisible = value));
      builder.AddAttribute(1083, "WindowTitle", (RenderFragment)(title => title.AddContent(1084, "Upload Document")));
      builder.AddAttribute(1085, "WindowContent", (RenderFragment)(content =>
      {
        content.OpenElement(1086, "div");
        content.AddAttribute(1087, "class", "col-12 p-0");
        content.OpenElement(1088, "div");
        content.AddAttribute(1089, "class", "dropzone " + DropClass + " rounded");
        // A picker that accepts several files is offered only when the core input allows more than
        // one document. Otherwise only a single file can be chosen.
        if (SelectedCoreInput is not null && SelectedCoreInput.MaxNumberOfDocuments > 1)
        {
          // The two branches build the input with different sequence numbers, so a change from
          // single to multiple between renders replaces the input component instead of updating
          // it. A null SelectedCoreInput falls to the single-file branch.
          content.OpenComponent<BlazorInputFile.InputFile>(1090);
          content.AddAttribute(1091, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, files =>
          {
            // HandleDocumentFileSelected is called from a lambda that is not async, so the
            // callback does not wait on it.
            HandleDocumentFileSelected(files);
          }));
          content.AddAttribute(1092, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
          content.AddAttribute(1093, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
          content.AddAttribute(1094, "multiple", true);
          content.CloseComponent();
        }
        else
        {
          content.OpenComponent<BlazorInputFile.InputFile>(1095);
          content.AddAttribute(1096, "OnChange", EventCallback.Factory.Create<IFileListEntry[]>(this, files =>
          {
            HandleDocumentFileSelected(files);
          }));
          content.AddAttribute(1097, "ondragenter", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragEnter));
          content.AddAttribute(1098, "ondragleave", EventCallback.Factory.Create<DragEventArgs>(this, HandleDragLeave));
          content.CloseComponent();
        }
        content.AddMarkupContent(1099, "        Drag and drop or click to Upload file(s).\r\n      ");
        content.CloseElement();
        content.CloseElement();
        content.AddMarkupContent(1100, "\r\n    ");

        content.OpenElement(1101, "div");
        content.AddAttribute(1102, "class", "row form-group mt-2");
        content.OpenElement(1103, "div");
        content.AddAttribute(1104, "class", "col-2");
        // The Done button sits in a col-2 cell. It is disabled and shows a spinner label while
        // IsUpdatingDocument is true.
        content.OpenComponent<TelerikButton>(1105);
        content.AddAttribute(1106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
        {
          // The window closes only after DelayInputTimer completes.
          await DelayInputTimer();
          IsDocumentQualifierUploadVisible = false;
        }));
        content.AddAttribute(1107, "Enabled", !IsUpdatingDocument);
        content.AddAttribute(1108, "ChildContent", (RenderFragment)(text =>
        {
          if (IsUpdatingDocument)
          {
            text.AddMarkupContent(1109, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
            text.AddMarkupContent(1110, "<span>Uploading...</span>");
          }
          else
          {
            text.AddMarkupContent(1111, "<span>Done</span>");
          }
        }));
        content.CloseComponent();
        content.CloseElement();
        content.CloseElement();

        // The error block appears only when DocumentQualifierUploadErrorMessage has text, and it
        // is laid out below the button row.
        if (!string.IsNullOrEmpty(DocumentQualifierUploadErrorMessage))
        {
          content.OpenElement(1112, "div");
          content.AddAttribute(1113, "class", " row form-group col-12 mt-2");
          content.OpenComponent<InputValidationError>(1114);
          content.AddAttribute(1115, "Icon", FontIcon.XCircle);
          content.AddAttribute(1116, "ErrorMessage", DocumentQualifierUploadErrorMessage);
          content.CloseComponent();
          content.CloseElement();
        }
      }));
      builder.AddAttribute(1117, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(1118);
        actions.AddAttribute(1119, "Name", "Close");
        actions.AddAttribute(1120, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => IsDocumentQualifierUploadVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(1121, "\r\n\r\n");

      // Qualifier document remove window
      builder.OpenComponent<TelerikWindow>(1122);
      builder.AddAttribute(1123, "Width", "40%");
      builder.AddAttribute(1124, "Modal", true);
      builder.AddAttribute(1125, "Visible", IsQualifierDocumentRemoveDialogVisible);
      builder.AddAttribute(1126, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsQualifierDocumentRemoveDialogVisible = value));
      builder.AddAttribute(1127, "WindowTitle", (RenderFragment)(title => title.AddMarkupContent(1128, "\r\n    Remove Document\r\n  ")));
      builder.AddAttribute(1129, "WindowContent", (RenderFragment)(content =>
      {
        content.OpenElement(1130, "div");
        content.AddAttribute(1131, "class", "row form-group");
        content.OpenElement(1132, "div");
        content.AddAttribute(1133, "class", "col-12");
        // A single-document qualifier names its one file. A multi-document qualifier looks up the
        // document whose Id equals FileToRemove, and an unknown Id shows empty quotes.
        if (SelectedQualifier is DocumentQualifierDto documentQualifier)
        {
          content.AddContent(1134, "Are you sure you want to remove document '" + documentQualifier.FileName + "'?");
        }
        else if (SelectedQualifier is MultiDocumentQualifierDto multiDocumentQualifier)
        {
          content.AddContent(1135, "Are you sure you want to remove document '" + multiDocumentQualifier.Documents.FirstOrDefault(x => x.Id == FileToRemove)?.FileName + "'?");
        }
        // If SelectedQualifier is neither document type, the cell stays empty and no question is
        // shown, though the Cancel and Confirm buttons still render.
        content.CloseElement();
        content.CloseElement();
        content.AddMarkupContent(1136, "\r\n    ");

        content.OpenElement(1137, "div");
        content.AddAttribute(1138, "class", "row form-group");
        content.OpenElement(1139, "div");
        content.AddAttribute(1140, "class", "col-12");
        content.OpenComponent<TelerikButton>(1141);
        content.AddAttribute(1142, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsQualifierDocumentRemoveDialogVisible = false));
        content.AddAttribute(1143, "Enabled", !IsUpdatingDocument);
        content.AddAttribute(1144, "ChildContent", (RenderFragment)(text => text.AddContent(1145, "Cancel")));
        content.CloseComponent();
        content.AddMarkupContent(1146, "\r\n        ");
        content.OpenComponent<TelerikButton>(1147);
        content.AddAttribute(1148, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ =>
        {
          // Unlike the general remove window, this call reads SelectedMeasure.Guid, so a measure
          // must be selected when Confirm is pressed.
          await MeasureRemoveDocumentHandler(SelectedQualifier, FileToRemove, SelectedMeasure.Guid);
        }));
        content.AddAttribute(1149, "Enabled", !IsUpdatingDocument);
        content.AddAttribute(1150, "ChildContent", (RenderFragment)(text =>
        {
          if (IsUpdatingDocument)
          {
            text.AddMarkupContent(1151, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>\r\n            ");
            text.AddMarkupContent(1152, "<span>Confirming...</span>");
          }
          else
          {
            text.AddMarkupContent(1153, "<span>Confirm</span>");
          }
        }));
        content.CloseComponent();
        content.CloseElement();
        content.CloseElement();
      }));
      builder.AddAttribute(1154, "WindowActions", (RenderFragment)(actions =>
      {
        actions.OpenComponent<WindowAction>(1155);
        actions.AddAttribute(1156, "Name", "Close");
        actions.AddAttribute(1157, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IsQualifierDocumentRemoveDialogVisible = false));
        actions.CloseComponent();
      }));
      builder.CloseComponent();
      builder.AddMarkupContent(1158, "\r\n\r\n");

      // Remove opportunity confirmation
      builder.OpenComponent<YesNoDialog>(1159);
      builder.AddAttribute(1160, "Title", "Remove Opportunity");
      // The opportunity code is quoted only when it is present. Otherwise the sentence reads "the
      // opportunity" with a double space.
      builder.AddAttribute(1161, "Content", "Are you sure you want to remove the " + (!string.IsNullOrEmpty(SelectedMeasure?.ProductOpportunityCode) ? "'" + SelectedMeasure?.ProductOpportunityCode + "'" : string.Empty) + " opportunity?");
      // IsVisible has no paired change callback here. In this tree,
      // IsRemoveOpportunityConfirmationVisible is written only by the row's Delete handler.
      builder.AddAttribute(1162, "IsVisible", IsRemoveOpportunityConfirmationVisible);
      builder.AddAttribute(1163, "Finished", EventCallback.Factory.Create<bool>(this, RemoveMeasureConfirmation));
      builder.AddAttribute(1164, "Deny", "No");
      builder.AddAttribute(1165, "Confirm", "Yes");
      // IsRemovingMeasure is read from SelectedMeasure on every render, whether or not the dialog
      // is visible, so SelectedMeasure must be non-null from the first render on.
      builder.AddAttribute(1166, "IsLoading", SelectedMeasure.IsRemovingMeasure);
      builder.CloseComponent();
      builder.AddMarkupContent(1167, "\r\n\r\n");

      // The style element becomes part of the page, so its rules apply to the whole document while
      // this component is shown. That includes every .k-tooltip, not only the tooltips of this
      // component.
      builder.OpenElement(1168, "style");
      builder.AddMarkupContent(1169, "\r\n  .wizard-height {\r\n  ");
      // The wizard window gets a taller minimum height while the selected measure has no
      // opportunity description. The literal ";" that follows produces a harmless double
      // semicolon.
      builder.AddContent(1170, SelectedMeasure != null && string.IsNullOrEmpty(SelectedMeasure.ProductOpportunityDescription) ? "min-height: 200px;" : "min-height: 100px;");
      // equipment-modal gets a z-index of 100000, which stacks the product window above other
      // content. postEquipment-control-padding adds 20px of right padding between the search
      // controls.
      builder.AddMarkupContent(1171, ";\r\n  }\r\n\r\n  .equipment-modal {\r\n    z-index: 100000;\r\n  }\r\n\r\n  .input-control-color {\r\n    background-color: #e4e7eb;\r\n  }\r\n\r\n  .k-tooltip {\r\n    border: solid 0.1px #A8A8A8;\r\n    background-color: #F8F9FA;\r\n    color: #000;\r\n  }\r\n\r\n  .postEquipment-control-padding {\r\n    padding-right: 20px;\r\n  }\r\n");
      builder.CloseElement();
    }
  }
}
