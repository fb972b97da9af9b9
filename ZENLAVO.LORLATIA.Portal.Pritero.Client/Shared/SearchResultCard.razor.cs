/*
 * Renders one search result for a system configuration as a hand-built Blazor component: a header
 * with a delisted badge, a title, a price, up to five property lines and a Select button, over a
 * collapsible body that lists the properties for the configuration's system type. Both
 * GetPropertyText overloads pick style rows that match SystemConfiguration.SystemType, prefer a
 * label from Mappings over the style's FriendlyName, and read values from SystemPropertyValues.
 * Clicking the header runs Toggle, which flips IsExpanded and drives the animation container
 * captured during rendering. The Select button hands the current configuration to the parent
 * through SystemConfigurationSelected.
 */
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
  public class SearchResultCard : ComponentBase
  {
    /// <summary>
    /// Raw style markup emitted ahead of the card on every render; it defines the header padding,
    /// the badge and the narrow-screen font classes used below.
    /// </summary>
    private const string CardStyles = @"<style>
  .badge-display {
    font-size: 12px;
    display: inline;
  }

  .l-equipment-search-card-title {
    /*color: #424242;*/
  }

  .floatright {
    float: right;
    margin-right: 15px;
  }

  .card-header-padding {
    padding: .5rem .5rem;
  }

  @media (max-width: 768px) {
    .card-font-size {
      font-size: 14px;
    }
  }
</style>

";

    [Parameter] public List<EquipmentSearchResultStyleDto> EquipmentSearchResultStyles { get; set; }

    [Parameter] public SystemConfigurationWithValueDto SystemConfiguration { get; set; }

    [Parameter] public EventCallback<SystemConfigurationWithValueDto> SystemConfigurationSelected { get; set; }

    [Parameter] public List<VirtualProductPropertyDto> Mappings { get; set; }

    /// <summary>
    /// Toggle changes this locally; when the parent re-renders and supplies the parameter again,
    /// the supplied value replaces the local one.
    /// </summary>
    [Parameter] public bool IsExpanded { get; set; } = false;

    [Parameter] public bool HideQplHeaderText { get; set; } = false;

    /// <summary>
    /// Null until the first render runs the reference capture in BuildCardContent, which is why
    /// Toggle uses null-conditional calls.
    /// </summary>
    private TelerikAnimationContainer AnimationContainerRef { get; set; }

    public string ExpandIcon
    {
      get
      {
        return this.IsExpanded ? "arrow-chevron-down" : "arrow-chevron-right";
      }
    }

    /// <summary>
    /// The show and hide tasks are not awaited. The flag flips after the call, so the re-render
    /// that follows the click sees the new state in BuildBodyContent.
    /// </summary>
    private void Toggle()
    {
      if (this.IsExpanded)
      {
        this.AnimationContainerRef?.HideAsync();
      }
      else
      {
        this.AnimationContainerRef?.ShowAsync();
      }

      this.IsExpanded = !this.IsExpanded;
    }

    protected async Task OnSystemConfigurationSelected()
    {
      await SystemConfigurationSelected.InvokeAsync(SystemConfiguration);
    }

    /// <summary>
    /// Picks the header style at position index among styles flagged IncludeInHeader for this
    /// system type, sorted by Index. For example, with Index values 3, 7 and 9, index 1 picks the
    /// style with Index 7 and index 3 returns empty. Any exception leaves the value null, so the
    /// result is then empty.
    /// </summary>
    private string GetPropertyText(int index)
    {
      string propertyText = String.Empty;
      object value = null;

      if (EquipmentSearchResultStyles != null && SystemConfiguration != null)
      {
        try
        {
          var headerStyles = EquipmentSearchResultStyles.Where(x => x.IncludeInHeader && x.SystemType == SystemConfiguration.SystemType).OrderBy(x => x.Index).ToList();

          if (headerStyles.Count <= index)
            return string.Empty;

          var headerStyle = headerStyles[index];

          // The label comes from the first mapping that has an entry whose PropertyName equals the
          // style name and whose Name equals the system type; otherwise it falls back to the
          // style's FriendlyName.
          propertyText = Mappings?.FirstOrDefault(x => x.PropertyMap.Any(y => y.PropertyName == headerStyle.Name && y.Name == SystemConfiguration.SystemType))?.Name ?? headerStyle.FriendlyName;
          // SingleOrDefault throws if two values share the name. The catch below swallows that,
          // and the card shows no line.
          value = SystemConfiguration.SystemPropertyValues.SingleOrDefault(x => x.Name == headerStyle.Name)?.Value;
          if (value == null)
            value = string.Empty;
        }
        catch
        {

        }
      }

      // The result is "Label: value" only when both parts are non-empty. A property with no value
      // gives no line at all.
      if (!string.IsNullOrEmpty(propertyText) && !string.IsNullOrEmpty(value?.ToString()))
        return $"{propertyText}: {value}";

      return string.Empty;
    }

    /// <summary>
    /// Looks up a style by name regardless of IncludeInHeader. If an exception occurs after the
    /// label is set, the label is kept and Value stays null.
    /// </summary>
    private PropertyText GetPropertyText(string name)
    {
      EquipmentSearchResultStyleDto cardStyle = null;
      string friendlyName = string.Empty;
      object value = null;

      if (EquipmentSearchResultStyles != null && SystemConfiguration != null)
      {
        try
        {
          cardStyle = EquipmentSearchResultStyles.FirstOrDefault(x => x.Name == name && x.SystemType == SystemConfiguration.SystemType);
          friendlyName = Mappings?.FirstOrDefault(x => x.PropertyMap.Any(y => y.PropertyName == name && y.Name == SystemConfiguration.SystemType))?.Name ?? cardStyle?.FriendlyName;
          value = SystemConfiguration.SystemPropertyValues.SingleOrDefault(x => x.Name == name)?.Value;
          if (value == null)
            value = string.Empty;
        }
        catch
        {

        }
      }

      return new PropertyText { FriendlyName = friendlyName, Value = value?.ToString() };
    }

    /// <summary>
    /// Sequence numbers are fixed constants so that Blazor's diff can match frames across renders.
    /// The card's inner content comes from BuildCardContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.AddMarkupContent(0, CardStyles);
      builder.OpenElement(1, "div");
      builder.AddAttribute(2, "class", "flex-center");
      builder.OpenComponent<TelerikCard>(3);
      builder.AddAttribute(4, "Width", "100%");
      builder.AddAttribute(5, "Class", "card-font-size");
      builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildCardContent);
      builder.CloseComponent();
      builder.CloseElement();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
      builder.OpenElement(7, "div");
      // The whole header wrapper is the click target for expand and collapse.
      builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));
      builder.AddAttribute(9, "style", "cursor: pointer");
      builder.OpenComponent<CardHeader>(10);
      builder.AddAttribute(11, "Class", "card-header-padding justify-content-between");
      builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildHeaderContent);
      builder.CloseComponent();
      builder.CloseElement();

      // The body is wrapped in an animation container that reveals vertically over 300 ms. The
      // reference captured here is what Toggle shows and hides.
      builder.OpenComponent<TelerikAnimationContainer>(64);
      builder.AddAttribute(65, "AnimationDuration", 300);
      builder.AddAttribute(66, "AnimationType", AnimationType.RevealVertical);
      builder.AddAttribute(67, "ParentInlineStyle", "display: block; position: relative;");
      builder.AddAttribute(68, "ChildContent", (RenderFragment)BuildBodyContent);
      builder.AddComponentReferenceCapture(81, value => AnimationContainerRef = (TelerikAnimationContainer)value);
      builder.CloseComponent();
    }

    private void BuildHeaderContent(RenderTreeBuilder builder)
    {
      builder.OpenElement(13, "div");
      builder.AddAttribute(14, "class", "row justify-content-between");

      builder.OpenElement(15, "div");
      builder.AddAttribute(16, "class", "col-1");
      builder.OpenElement(17, "div");
      builder.AddAttribute(18, "class", "row justify-content-start pr-0");
      builder.OpenElement(19, "div");
      builder.AddAttribute(20, "class", "d-flex align-self-center");
      builder.AddAttribute(21, "style", "padding-left:20px;padding-right:10px;");
      builder.OpenComponent<TelerikButton>(22);
      builder.AddAttribute(23, "Class", "k-flat");
      // The icon reflects IsExpanded at render time. This button has no OnClick of its own, so its
      // clicks bubble up to the wrapper div's onclick and reach Toggle.
      builder.AddAttribute(24, "Icon", IsExpanded ? FontIcon.ChevronDown : FontIcon.ChevronRight);
      builder.AddAttribute(25, "Title", "Expand");
      builder.CloseComponent();
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();

      builder.OpenElement(27, "div");
      builder.AddAttribute(28, "class", "col-11 row");
      builder.OpenElement(29, "div");
      builder.AddAttribute(30, "class", "col-10 form-group");
      builder.OpenElement(31, "div");
      builder.AddAttribute(32, "class", "row justify-content-start pr-0");

      // The badge appears only when IsActive is explicitly false; a null IsActive shows nothing.
      if (SystemConfiguration.IsActive.HasValue && !SystemConfiguration.IsActive.Value)
      {
        builder.AddMarkupContent(33, "<span class=\"badge bg-warning badge-display align-self-center\">\r\n                    Delisted\r\n                  </span>\r\n                  ");
        builder.AddMarkupContent(34, "<span>&nbsp;</span>");
      }

      builder.OpenElement(35, "div");
      builder.AddAttribute(36, "class", "pl-3 pl-md-0");
      bool hasDescription = !string.IsNullOrEmpty(SystemConfiguration?.Description);
      // HideQplHeaderText shows only the description and no title when there is none. Otherwise
      // the title is "ScopeId - scope description", with " - Description" added when a description
      // exists.
      if (HideQplHeaderText)
      {
        if (hasDescription)
          AddCardTitle(builder, 37, SystemConfiguration.Description);
      }
      else if (hasDescription)
      {
        // Each branch uses its own sequence base (37, 40, 43) because AddCardTitle uses three
        // consecutive numbers.
        AddCardTitle(builder, 40, $"{SystemConfiguration.ScopeId} - {Helpers.GetEnumDescription(SystemConfiguration.Scope)} - {SystemConfiguration.Description}");
      }
      else
      {
        AddCardTitle(builder, 43, $"{SystemConfiguration.ScopeId} - {Helpers.GetEnumDescription(SystemConfiguration.Scope)}");
      }
      builder.CloseElement();

      if (SystemConfiguration.Value.HasValue)
      {
        builder.OpenElement(46, "div");
        builder.OpenElement(47, "label");
        builder.AddAttribute(48, "class", "pl-3 mb-0");
        builder.AddAttribute(49, "style", "font-size: 1rem; color: #4E555A;");
        // "C2" formats as currency with two decimals in the current culture; 1234.5 becomes
        // "$1,234.50" under en-US.
        builder.AddContent(50, SystemConfiguration.Value.Value.ToString("C2"));
        builder.CloseElement();
        builder.CloseElement();
      }

      // Header slots 0 through 4 are tried; empty ones are skipped, so missing properties leave no
      // blank rows.
      foreach (var index in Enumerable.Range(0, 5))
      {
        var text = GetPropertyText(index);
        if (string.IsNullOrEmpty(text))
          continue;

        builder.OpenElement(51, "div");
        builder.OpenElement(52, "label");
        builder.AddAttribute(53, "class", "pl-3 mb-0");
        builder.AddContent(54, text);
        builder.CloseElement();
        builder.CloseElement();
      }

      builder.CloseElement();
      builder.CloseElement();

      builder.OpenElement(56, "div");
      builder.AddAttribute(57, "class", "col-md-2 text-right");
      builder.OpenComponent<TelerikButton>(58);
      builder.AddAttribute(59, "Icon", FontIcon.Pointer);
      // Select passes the current SystemConfiguration to the parent through the callback.
      builder.AddAttribute(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSystemConfigurationSelected));
      builder.AddAttribute(61, "ChildContent", (RenderFragment)(content => content.AddContent(62, "Select")));
      builder.CloseComponent();
      builder.CloseElement();

      builder.CloseElement();
      builder.CloseElement();
    }

    /// <summary>
    /// Uses sequence, sequence + 1 and sequence + 2 for the title component, its ChildContent and
    /// the text.
    /// </summary>
    private static void AddCardTitle(RenderTreeBuilder builder, int sequence, string text)
    {
      builder.OpenComponent<CardTitle>(sequence);
      builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 2, text)));
      builder.CloseComponent();
    }

    private void BuildBodyContent(RenderTreeBuilder builder)
    {
      // While collapsed the container gets no content, so the body's rows are built only when
      // expanded.
      if (!IsExpanded)
        return;

      builder.OpenComponent<CardBody>(69);
      builder.AddAttribute(70, "ChildContent", (RenderFragment)BuildPropertyRows);
      builder.CloseComponent();
    }

    /// <summary>
    /// Lists every style for this system type in list order, including those not in the header.
    /// Rows whose label resolves to empty are skipped, and a missing value renders as an empty
    /// cell.
    /// </summary>
    private void BuildPropertyRows(RenderTreeBuilder builder)
    {
      foreach (var style in EquipmentSearchResultStyles.Where(x => x.SystemType == SystemConfiguration.SystemType).ToList())
      {
        var property = GetPropertyText(style.Name);
        if (string.IsNullOrEmpty(property.FriendlyName))
          continue;

        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "row");
        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "col-md-6 col-xl-4");
        builder.AddContent(75, property.FriendlyName);
        builder.AddContent(76, ":");
        builder.CloseElement();
        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "col-md-6");
        builder.AddContent(80, property.Value);
        builder.CloseElement();
        builder.CloseElement();
      }
    }
  }
}
