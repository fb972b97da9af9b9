/*
 * Unknown is 0 and thus the value of an unset field.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum QueryAggregationDto
    {
        Unknown,
        ByWeek,
        ByMonth,
        ByYear
    }
}
