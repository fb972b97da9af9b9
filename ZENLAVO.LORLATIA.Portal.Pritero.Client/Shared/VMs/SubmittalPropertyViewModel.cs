/*
 * Pairs a submittal property id with a display name, with no other logic.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;

public class SubmittalPropertyViewModel
{
    public string SubmittalPropertyId { get; set; }
    public string FriendlyName { get; set; }
}
