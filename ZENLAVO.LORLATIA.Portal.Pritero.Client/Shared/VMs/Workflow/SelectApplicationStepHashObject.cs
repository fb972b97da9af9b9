using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow;

/// <summary>
/// What the select-application step hashes: the postal code, the chosen program and the qualifier
/// answers.
/// </summary>
public class SelectApplicationStepHashObject
{
    public string ZipCode { get; set; } = string.Empty;
    public string SelectedApplicationId { get; set; } = string.Empty;
    public List<QualifierDto> ApplicationQualifiers { get; set; } = new();
}
