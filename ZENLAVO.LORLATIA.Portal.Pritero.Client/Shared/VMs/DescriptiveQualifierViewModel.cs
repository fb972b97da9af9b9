/*
 * Wraps a DescriptiveQualifierDto for editing, forwarding its text fields to the DTO and keeping
 * validation errors for its expression alongside. Errors are computed on demand by
 * RefreshExpressionErrors, not on each edit.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class DescriptiveQualifierViewModel
{
    public DescriptiveQualifierDto _model;

    public string Name
    {
        get => _model.Name;
        set => _model.Name = value;
    }

    public string Description
    {
        get => _model.Description;
        set => _model.Description = value;
    }

    public string FailureText
    {
        get => _model.FailureText;
        set => _model.FailureText = value;
    }

    public string QualifiedExpression
    {
        get => _model.QualifiedExpression;
        set => _model.QualifiedExpression = value;
    }

    public List<string> ExpressionErrors { get; set; } = new();

    public DescriptiveQualifierViewModel(DescriptiveQualifierDto model)
    {
        _model = model;
    }

    /// <summary>
    /// Replaces the whole list with a fresh result for the current QualifiedExpression. Call it
    /// again after each change to the expression, or ExpressionErrors stays stale.
    /// </summary>
    public void RefreshExpressionErrors(List<IntellisenseItem> intellisenseItems) => ExpressionErrors = ExpressionValidator.GetExpressionErrors(QualifiedExpression, intellisenseItems);
}
