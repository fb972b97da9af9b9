/*
 * Wraps one FirmAttributeValueDto and turns its string Value into a typed qualifier that matches
 * its DataType. The constructor runs BuildQualifier once. After Value or DataType changes,
 * BuildQualifier has to be called again, or Qualifier keeps the old typed value.
 */
using System;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class FirmAttributeViewModel
{
    public FirmAttributeValueDto _model;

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

    public FirmAttributeDataTypeDto DataType
    {
        get => _model.DataType;
        set => _model.DataType = value;
    }

    public string? Value
    {
        get => _model.Value;
        set => _model.Value = value;
    }

    /// <summary>
    /// Read-only through this view model, so only the DTO's own setting can change it.
    /// </summary>
    public bool Optional { get => _model.Optional; }

    public QualifierDto Qualifier { get; set; }

    /// <summary>
    /// ValueUpdated and ErrorMessage are kept only on the view model, not on the DTO.
    /// </summary>
    public bool ValueUpdated { get; set; }

    public string ErrorMessage { get; set; } = string.Empty;

    public FirmAttributeViewModel(FirmAttributeValueDto model)
    {
        _model = model;
        BuildQualifier();
    }

    /// <summary>
    /// For any DataType other than String, Number or Date, no branch runs and Qualifier keeps its
    /// previous value, which is null on the first build. A parse failure in the Number or Date
    /// branch throws out of the constructor.
    /// </summary>
    public void BuildQualifier() 
    {
        if (DataType == FirmAttributeDataTypeDto.String)
        {
            Qualifier = new StringQualifierDto()
            {
                Name = Name,
                Value = !string.IsNullOrEmpty(Value) ? Value : string.Empty
            };
        }
        else if (DataType == FirmAttributeDataTypeDto.Number)
        {
            // Blank becomes null. Anything else must parse as a decimal, so a value like "1e3"
            // throws.
            Qualifier = new NumberQualifierDto()
            {
                Name = Name,
                Value = string.IsNullOrEmpty(Value) ? null : decimal.Parse(Value)
            };
        }
        else if (DataType == FirmAttributeDataTypeDto.Date)
        {
            // A blank value becomes the current UTC time, not null. A non-blank value goes through
            // DateTime.Parse with the current culture, so the same text may read differently under
            // another locale.
            Qualifier = new DateQualifierDto()
            {
                Name = Name,
                Value = !string.IsNullOrEmpty(Value) ? DateTime.Parse(Value) : DateTime.UtcNow
            };
        }
    }
}
