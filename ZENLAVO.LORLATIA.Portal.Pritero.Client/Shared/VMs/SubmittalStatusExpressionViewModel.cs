/*
 * Wraps a submittal status expression DTO. Name, expression, status and index pass straight
 * through to _model, while ExpressionErrors lives only on the view model.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

using System;
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

public class SubmittalStatusExpressionViewModel
{
    public SubmittalStatusExpressionDto _model;

    public string Name { get => _model.Name; set => _model.Name = value; }
    public string Expression { get => _model.Expression; set => _model.Expression = value; }
    public string Status { get => _model.Status; set => _model.Status = value; }
    public int Index { get => _model.Index; set => _model.Index = value; }
    /// <summary>
    /// Starts empty for each view model and is never copied into the DTO.
    /// </summary>
    public List<string> ExpressionErrors { get; set; } = new List<string>();

    public SubmittalStatusExpressionViewModel(SubmittalStatusExpressionDto model)
    {
        _model = model;
    }
}
