namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum QueryAggregationDto
    {
        ByMonth,
        Unknown,
        ByWeek,
        ByYear
    }
}
