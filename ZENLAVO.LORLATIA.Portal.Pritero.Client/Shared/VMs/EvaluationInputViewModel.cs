/*
 * Edits one EvaluationInputDto, forwarding most settings straight to the DTO while keeping
 * enumerated options as a separate editable list. The constructor builds OptionViewModels from the
 * DTO's Options. Edits to that list stay local until RefreshOptions writes them back as plain
 * strings. The order is therefore: construct, edit OptionViewModels, then call RefreshOptions
 * before reading Options or saving the DTO.
 */
using System.Collections.Generic;
using System;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class EvaluationInputViewModel
{
    public EvaluationInputDto _model;

    /// <summary>
    /// Working copy of Options, with one entry per string. It is not linked to the DTO's list, so
    /// changes here reach the DTO only through RefreshOptions.
    /// </summary>
    public List<GenericListViewModel> OptionViewModels { get; set; } = new();

    public Dictionary<string, string> UpdatedEnumValues { get; set; } = new();

    public string Name
    {
        get => _model.FriendlyName;
        set => _model.FriendlyName = value;
    }

    /// <summary>
    /// Exposes the enum as its name. The setter uses Enum.Parse, which is case-sensitive and throws
    /// ArgumentException for a name that isn't a member, so only names taken from the enum should
    /// be bound here.
    /// </summary>
    public string Type
    {
        get => _model.Type.ToString();
        set => _model.Type = (EvaluationInputTypeDto)Enum.Parse(typeof(EvaluationInputTypeDto), value);
    }

    public List<string>? Options
    {
        get => _model.Options;
        set => _model.Options = value;
    }

    public string? Constraints
    {
        get => _model.Constraints;
        set => _model.Constraints = value;
    }

    public bool Required
    {
        get => _model.Required;
        set => _model.Required = value;
    }

    public string? DefaultValue
    {
        get => _model.DefaultValue;
        set => _model.DefaultValue = value;
    }

    public List<string>? ParentInputs
    {
        get => _model.ParentInputs;
        set => _model.ParentInputs = value;
    }

    public string? VisibilityExpression
    {
        get => _model.VisibilityExpression;
        set => _model.VisibilityExpression = value;
    }

    public List<ExpressionOptionSubsetDto> ExpressionOptionSubsets
    {
        get => _model.ExpressionOptionSubsets;
        set => _model.ExpressionOptionSubsets = value;
    }

    public List<string>? StringInputRegularExpressions
    {
        get => _model.StringInputRegularExpressions;
        set => _model.StringInputRegularExpressions = value;
    }

    public decimal NumberInputMax
    {
        get => _model.NumberInputMax;
        set => _model.NumberInputMax = value;
    }

    public decimal NumberInputMin
    {
        get => _model.NumberInputMin;
        set => _model.NumberInputMin = value;
    }

    public DateTime DateInputMax
    {
        get => _model.DateInputMax;
        set => _model.DateInputMax = value;
    }

    public DateTime DateInputMin
    {
        get => _model.DateInputMin;
        set => _model.DateInputMin = value;
    }

    public bool DateInputMaxIsCurrentDate
    {
        get => _model.DateInputMaxIsCurrentDate;
        set => _model.DateInputMaxIsCurrentDate = value;
    }

    public bool DateInputMinIsCurrentDate
    {
        get => _model.DateInputMinIsCurrentDate;
        set => _model.DateInputMinIsCurrentDate = value;
    }

    public bool HasMin
    {
        get => _model.HasMin;
        set => _model.HasMin = value;
    }

    public bool HasMax
    {
        get => _model.HasMax;
        set => _model.HasMax = value;
    }

    public int DisplayOrder
    {
        get => _model.DisplayOrder;
        set => _model.DisplayOrder = value;
    }

    public bool HideViewFromUser
    {
        get => _model.HideViewFromUser;
        set => _model.HideViewFromUser = value;
    }

    public bool HideEditFromUser
    {
        get => _model.HideEditFromUser;
        set => _model.HideEditFromUser = value;
    }

    public bool ShowHelpContent
    {
        get => _model.ShowHelpContent;
        set => _model.ShowHelpContent = value;
    }

    public string HelpContentHTML
    {
        get => _model.HelpContentHTML;
        set => _model.HelpContentHTML = value;
    }

    public EvaluationInputViewModel(EvaluationInputDto model)
    {
        _model = model;
        LoadOptionViewModels();
    }

    /// <summary>
    /// Rebuilds Options from scratch. For an Enumerated input with OptionViewModels A, B and C it
    /// writes [A, B, C]. For any other type it writes an empty list, not null, which discards any
    /// options the DTO had.
    /// </summary>
    public void RefreshOptions()
    {
        List<string> allOptions = new List<string>();
        if(_model.Type == EvaluationInputTypeDto.Enumerated)
        {
            OptionViewModels.ForEach(x => allOptions.Add(x.ListItem));
        }
        Options = allOptions;
    }

    /// <summary>
    /// Replaces OptionViewModels with new wrappers of the DTO's current Options, and a null Options
    /// gives an empty list. Unsaved edits in the old list are lost, so run RefreshOptions first to
    /// keep them.
    /// </summary>
    public void LoadOptionViewModels()
    {
        List<GenericListViewModel> options = new List<GenericListViewModel>();
        _model.Options?.ForEach(x => options.Add(new GenericListViewModel() { ListItem = x }));
        OptionViewModels = options;
    }
    
}
