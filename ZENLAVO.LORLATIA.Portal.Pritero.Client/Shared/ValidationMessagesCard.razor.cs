/*
 * Renders a collapsible card fixed to the bottom of the viewport that lists channel validation
 * messages, with a count badge for each severity and a paged list. The parent owns the open state
 * and the show-all switch: clicks only invoke ToggleOpenMessages or ToggleShowAllMessages.
 * OnParametersSet then shows or hides the animation container according to the IsOpen value the
 * parent passes back. The severity filter is local state: OnInitialized selects every severity
 * name, the badges toggle names in and out, and the list shows only messages whose severity name
 * is selected, with the highest enum value first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
  public class ValidationMessagesCard : Microsoft.AspNetCore.Components.ComponentBase
  {
    [Parameter]
    public bool IsVisible { get; set; }
    [Parameter]
    public List<ChannelValidationMessageDto> Messages { get; set; }
    [Parameter]
    public bool IsOpen { get; set; }
    [Parameter]
    public bool IsChannelConfig { get; set; }
    [Parameter]
    public bool AreAllValidationMessagesVisible { get; set; }
    [Parameter]
    public EventCallback ToggleOpenMessages { get; set; }
    [Parameter]
    public EventCallback ToggleShowAllMessages { get; set; }

    private TelerikAnimationContainer AnimationContainerRef { get; set; }
    /// <summary>
    /// Holds severity names as strings from the enum's ToString, not enum values, so every lookup
    /// and toggle compares by name.
    /// </summary>
    private List<string> SelectedValidationMessageSeverities { get; set; } = new List<string>();

    public string ExpandIcon
    {
      get
      {
        return IsOpen ? "arrow-chevron-down" : "arrow-chevron-up";
      }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      // The style block is emitted before the visibility check, so it renders even when the card
      // does not; it gives list items a white background and odd rows grey.
      builder.AddMarkupContent(0, "<style>\r\n  .e-listview .e-list-item {\r\n    background: #FFF;\r\n  }\r\n\r\n  .e-list-item:nth-child(odd) {\r\n    background: #ebebeb;\r\n  }\r\n</style>");
      if (!IsVisible)
      {
        return;
      }

      builder.OpenElement(1, "div");
      builder.AddAttribute(2, "class", "container");
      builder.AddAttribute(3, "style", "position: fixed; bottom: 0; margin-left: -15px; z-index: 1");
      builder.OpenComponent<TelerikCard>(4);
      builder.AddAttribute(5, "Width", "100%");
      builder.AddAttribute(6, "ChildContent", (RenderFragment)(card =>
      {
        card.OpenElement(7, "div");
        // Clicking anywhere in the header asks the parent to toggle open state; badges and the
        // switch stop propagation so their clicks do not also trigger this.
        card.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePublishValidationMessages));
        card.AddAttribute(9, "class", "w-100 h-100");
        card.AddAttribute(10, "style", "cursor: pointer");
        card.OpenComponent<CardHeader>(11);
        card.AddAttribute(12, "Class", "k-dialog-titlebar");
        card.AddAttribute(13, "ChildContent", (RenderFragment)(header =>
        {
          header.OpenElement(14, "div");
          header.AddAttribute(15, "class", "d-flex justify-content-between");
          header.OpenComponent<CardTitle>(16);
          header.AddAttribute(17, "ChildContent", (RenderFragment)(title =>
          {
            title.OpenElement(18, "div");
            title.AddAttribute(19, "class", "d-flex");
            title.AddMarkupContent(20, "<strong class=\"align-self-center\">Validation Messages</strong>");
            // Each badge gets its own sequence number and renders inside a region, so its internal
            // numbers 0 to 6 cannot clash with the numbers used here.
            BuildSeverityBadge(title, 21, MessageSeverityTypeDto.Error, "bg-danger");
            BuildSeverityBadge(title, 28, MessageSeverityTypeDto.Warning, "bg-warning");
            BuildSeverityBadge(title, 35, MessageSeverityTypeDto.Info, "bg-info");
            // The show-all switch appears only when the card is not used for channel
            // configuration.
            if (!IsChannelConfig)
            {
              title.OpenElement(42, "div");
              // Stops a click on the switch area from bubbling to the header div, which would
              // otherwise also open or close the card.
              title.AddEventStopPropagationAttribute(43, "onclick", true);
              title.AddMarkupContent(44, "<span>&nbsp;</span> ");
              title.OpenComponent<TelerikSwitch<bool>>(45);
              title.AddAttribute(46, "Value", AreAllValidationMessagesVisible);
              // The switch's new value is discarded; the parent is only told to toggle, and the
              // switch shows whatever AreAllValidationMessagesVisible it passes back.
              title.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool _) => ToggleAllMessages()));
              title.AddAttribute(48, "OffLabel", "No");
              title.AddAttribute(49, "OnLabel", "Yes");
              title.CloseComponent();
              title.AddMarkupContent(50, " ");
              title.AddMarkupContent(51, "<label class=\"small\">Show all messages</label>");
              title.CloseElement();
            }
            title.CloseElement();
          }));
          header.CloseComponent();
          header.OpenComponent<TelerikButton>(53);
          header.AddAttribute(54, "Class", "k-flat");
          // The button has no click handler of its own, so a click on it reaches the header div
          // and toggles the card.
          header.AddAttribute(55, "Icon", (object)(IsOpen ? FontIcon.ArrowChevronDown : FontIcon.ArrowChevronUp));
          header.CloseComponent();
          header.CloseElement();
        }));
        card.CloseComponent();
        card.CloseElement();

        card.OpenComponent<TelerikAnimationContainer>(57);
        // The reveal runs over 300 ms and is started by ShowAsync or HideAsync in OnParametersSet,
        // not by a parameter.
        card.AddAttribute(58, "AnimationDuration", 300);
        card.AddAttribute(59, "AnimationType", AnimationType.RevealVertical);
        card.AddAttribute(60, "ParentInlineStyle", "display: block; position: relative;");
        card.AddAttribute(61, "ChildContent", (RenderFragment)(container =>
        {
          container.OpenComponent<CardBody>(62);
          container.AddAttribute(63, "Class", "small");
          container.AddAttribute(64, "ChildContent", (RenderFragment)(body =>
          {
            body.AddMarkupContent(65, "<div class=\"d-flex\"><div class=\"col-1\"><label><strong>Severity</strong></label></div>\r\n            <div class=\"col-4\"><label><strong>Properties</strong></label></div>\r\n            <div class=\"col-7\"><label><strong>Details</strong></label></div></div>");
            // Filters, then sorts: with Warning deselected, for example, only Error and Info
            // messages remain, ordered by descending enum value of Severity.
            var visibleMessages = Messages
              .Where(x => SelectedValidationMessageSeverities.Contains(x.Severity.ToString()))
              .OrderByDescending(x => x.Severity);
            body.OpenComponent<TelerikListView<ChannelValidationMessageDto>>(66);
            body.AddAttribute(67, "Data", visibleMessages);
            body.AddAttribute(68, "Pageable", true);
            body.AddAttribute(69, "PageSize", 5);
            body.AddAttribute(70, "Class", "e-listview");
            // The lambda receives the message as context and returns a fragment whose builder is
            // item; BuildMessageRow takes the builder first, so the arguments appear swapped
            // relative to the names.
            body.AddAttribute(71, "Template", (RenderFragment<ChannelValidationMessageDto>)(context => item => BuildMessageRow(item, context)));
            body.CloseComponent();
          }));
          container.CloseComponent();
        }));
        // Captures the animation container so OnParametersSet can show or hide it; until the first
        // render the reference is null.
        card.AddComponentReferenceCapture(93, value => AnimationContainerRef = (TelerikAnimationContainer)value);
        card.CloseComponent();
      }));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Renders a clickable count badge for one severity, or nothing when no message has it. The
    /// count uses all Messages, not the filtered list, so a deselected severity keeps its number
    /// but turns bg-secondary; three Error messages with Error selected give a bg-danger badge
    /// reading 3.
    /// </summary>
    private void BuildSeverityBadge(RenderTreeBuilder builder, int sequence, MessageSeverityTypeDto severity, string activeClass)
    {
      builder.OpenRegion(sequence);
      if (Messages.Any(x => x.Severity == severity))
      {
        var isSelected = SelectedValidationMessageSeverities.Contains(severity.ToString());
        builder.AddMarkupContent(0, "<span>&nbsp;</span>");
        builder.OpenElement(1, "span");
        builder.AddAttribute(2, "class", "badge " + (isSelected ? activeClass : "bg-secondary") + " text-white align-self-center");
        builder.AddAttribute(3, "title", severity.ToString());
        // Capturing severity per call makes each badge toggle only its own severity; the
        // callback's rerender then updates both the badge colour and the list.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs _) => ToggleSeverity(severity)));
        builder.AddEventStopPropagationAttribute(5, "onclick", true);
        builder.AddContent(6, Messages.Count(x => x.Severity == severity));
        builder.CloseElement();
      }
      builder.CloseRegion();
    }

    /// <summary>
    /// Uses fixed sequence numbers 72 to 92, which continue after the list view's own. Only
    /// properties with Display set are listed, one "Name: Value" label each, and the loop reuses 82
    /// to 86 for every property.
    /// </summary>
    private static void BuildMessageRow(RenderTreeBuilder row, ChannelValidationMessageDto message)
    {
      row.OpenElement(72, "div");
      row.AddAttribute(73, "class", "d-flex e-list-item py-1 small");
      row.OpenElement(74, "div");
      row.AddAttribute(75, "class", "col-1");
      row.OpenElement(76, "label");
      row.AddAttribute(77, "class", "mb-0");
      row.AddContent(78, message.Severity.ToString());
      row.CloseElement();
      row.CloseElement();
      row.OpenElement(80, "div");
      row.AddAttribute(81, "class", "col-4");
      foreach (var property in message.Properties.Where(x => x.Display))
      {
        row.OpenElement(82, "label");
        row.AddAttribute(83, "class", "d-block mb-0");
        row.AddContent(84, property.Name);
        row.AddContent(85, ": ");
        row.AddContent(86, property.Value);
        row.CloseElement();
      }
      row.CloseElement();
      row.OpenElement(88, "div");
      row.AddAttribute(89, "class", "col-7");
      row.OpenElement(90, "label");
      row.AddAttribute(91, "class", "mb-0");
      row.AddContent(92, message.Details);
      row.CloseElement();
      row.CloseElement();
      row.CloseElement();
    }

    protected override void OnInitialized()
    {
      // Selects every severity defined in the enum, so the first render shows all messages.
      var messageSeverities = Enum.GetValues(typeof(MessageSeverityTypeDto)).Cast<MessageSeverityTypeDto>().ToList();
      messageSeverities.ForEach(x =>
      {
        SelectedValidationMessageSeverities.Add(x.ToString());
      });
    }

    /// <summary>
    /// Runs on every parameter update from the parent, which is how a changed IsOpen reaches the
    /// animation container; the show and hide calls are not awaited.
    /// </summary>
    protected override void OnParametersSet()
    {
      if (IsOpen)
      {
        // The null-conditional skips the call while no container has been captured, as on the
        // first parameter set before any render.
        AnimationContainerRef?.ShowAsync();
      }
      else
      {
        AnimationContainerRef?.HideAsync();
      }

      StateHasChanged();
    }

    private void TogglePublishValidationMessages()
    {
      // Only notifies the parent; IsOpen changes only when the parent passes a new value back.
      ToggleOpenMessages.InvokeAsync();
      StateHasChanged();
    }

    private void ToggleAllMessages()
    {
      ToggleShowAllMessages.InvokeAsync();
    }

    /// <summary>
    /// Adds the name when absent and removes it when present; the event callback that calls this
    /// rerenders the component afterwards, so the filter and badges update.
    /// </summary>
    private void ToggleSeverity(MessageSeverityTypeDto severity)
    {
      if (SelectedValidationMessageSeverities.Contains(severity.ToString()))
      {
        SelectedValidationMessageSeverities.Remove(severity.ToString());
      }
      else
      {
        SelectedValidationMessageSeverities.Add(severity.ToString());
      }
    }
  }
}
