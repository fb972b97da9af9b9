/*
 * Blazor component that holds a list of qualifier view models, shows the subset whose Name matches
 * a filter, and lets the user add items, remove one after confirmation, or edit one item's
 * expression in a dialog. Add and remove build a new list, point both the parameter and the source
 * at it, re-filter, then raise OnChange with the full list. An edit changes the item in place and
 * also raises OnChange. The item picked to remove or edit is held until its dialog answers, so
 * RemoveQualifyingExpression must run before the confirmation, and EditExpression before
 * SaveExpression.
 */
using Microsoft.AspNetCore.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Views
{
  public partial class QualifiedExpressionView: ComponentBase
  {
    [Parameter]
    public EventCallback<List<DescriptiveQualifierViewModel>> OnChange { get; set; }

    [Parameter]
    public List<DescriptiveQualifierViewModel> QualifingExpressions { get; set; } = new List<DescriptiveQualifierViewModel>();
    /// <summary>
    /// Unfiltered set that the filter runs over; it is reassigned to QualifingExpressions after
    /// each add or remove.
    /// </summary>
    private IEnumerable<DescriptiveQualifierViewModel> SourceQualifingExpressions { get; set; }
    private IEnumerable<DescriptiveQualifierViewModel> FilteredQualifingExpressions { get; set; }

    [Parameter]
    public List<string> ExpressionDialogStaticItems { get; set; } = new List<string>();

    [Parameter]
    public List<IntellisenseItem> ExpressionDialogIntellisenseItems { get; set; } = new List<IntellisenseItem>();

    private string FilterText { get; set; }

    private DescriptiveQualifierViewModel QualifiedExpressionToRemove { get; set; }
    private string RemoveQualifiedExpressionMessage { get; set; }
    private bool IsRemoveQualifiedExpressionVisible { get; set; }

    private DescriptiveQualifierViewModel EditingQualifiedExpression { get; set; }
    private string ExpressionDialogErrorMessage { get; set; } = string.Empty;
    private string ExpressionDialogTitle { get; set; } = string.Empty;
    private string ExpressionDialogFormula { get; set; }
    private bool IsExpressionDialogVisible { get; set; }
    private bool RefreshExpressionDialogIntellisense { get; set; }

    protected override void OnInitialized()
    {
      // Load the data into the view when created
      SourceQualifingExpressions = QualifingExpressions;
      // An empty starting list skips filtering, so FilteredQualifingExpressions stays null until
      // the first add.
      if(SourceQualifingExpressions.Any())
      {
        FilterQualifiedExpressions();
      }
    }

    private void AddQualifiedExpression()
    {
      var allExpressions = new List<DescriptiveQualifierViewModel>();
      // Items are copied into a new list, so QualifingExpressions gets a new reference instead of
      // the caller's list being grown.
      QualifingExpressions.ForEach(x => { allExpressions.Add(x); });
      allExpressions.Add(new DescriptiveQualifierViewModel(new DescriptiveQualifierDto()));
      QualifingExpressions = allExpressions;
      SourceQualifingExpressions = QualifingExpressions;
      FilterQualifiedExpressions();
      OnApplicationChanged();
    }

    private void ClearQualifiedExpressionFilter()
    {
      FilterText = string.Empty;
      FilterQualifiedExpressions();
    }

    private void FilterQualifiedExpressions()
    {
      var request = new DataSourceRequest()
      {
        Filters = new List<IFilterDescriptor>() 
      };
      // With no filter text no descriptor is added and every item passes; with "ab", only items
      // whose Name contains "ab" remain.
      if (!string.IsNullOrEmpty(FilterText))
      {
        request.Filters.Add(new FilterDescriptor(nameof(DescriptiveQualifierViewModel.Name), FilterOperator.Contains, FilterText));
      }
      // The `as` cast yields null if Data is not an IEnumerable of this view model type.
      FilteredQualifingExpressions = SourceQualifingExpressions.ToDataSourceResult(request).Data as IEnumerable<DescriptiveQualifierViewModel>;
    }

    private void RemoveQualifyingExpression(DescriptiveQualifierViewModel args)
    {
      QualifiedExpressionToRemove = args;
      RemoveQualifiedExpressionMessage = $"Are you sure you want to remove the '{QualifiedExpressionToRemove.Name}' Qualified Expression?";
      IsRemoveQualifiedExpressionVisible= true;
    }

    private void RemoveQualifyingExpressionConfirmation(bool shouldRemove)
    {
      if (shouldRemove)
      {
        var allExpressions = new List<DescriptiveQualifierViewModel>();
        QualifingExpressions.ForEach(x => { allExpressions.Add(x); });
        // Removes the first element equal to the held item; if none matches, the list is unchanged
        // but OnChange is still raised.
        allExpressions.Remove(QualifiedExpressionToRemove);
        QualifingExpressions = allExpressions;
        SourceQualifingExpressions = QualifingExpressions;
        FilterQualifiedExpressions();
        OnApplicationChanged();
      }
      // The confirmation dialog is hidden whether the user confirmed or cancelled.
      IsRemoveQualifiedExpressionVisible = false;
    }

    private void EditExpression(DescriptiveQualifierViewModel args)
    {
      EditingQualifiedExpression = args;
      ExpressionDialogFormula = EditingQualifiedExpression.QualifiedExpression;
      ExpressionDialogTitle = $"Please configure the expression for the Qualifying Expresion '{EditingQualifiedExpression.Name}'";
      // Set so the expression dialog reloads its intellisense items when it opens.
      RefreshExpressionDialogIntellisense = true;
      IsExpressionDialogVisible = true;
    }
    private void SaveExpression(string expression)
    {
      // Writes onto the shared item object, so the list itself is not rebuilt or re-filtered.
      EditingQualifiedExpression.QualifiedExpression = expression;
      IsExpressionDialogVisible = false;
      OnApplicationChanged();
    }

    /// <summary>
    /// Async void, so callers continue without waiting for the parent's OnChange handler to finish.
    /// </summary>
    private async void OnApplicationChanged()
    {
      await OnChange.InvokeAsync(QualifingExpressions);
    }
  }
}
