/*
 * Adds nothing to ConstraintBaseDto; only its type tells it apart.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class EquipmentLimitPerUtilityConstraintDto : ConstraintBaseDto
    {
    }
}
