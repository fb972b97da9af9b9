/*
 * Lists ten regions. USEast1 is 0 and the default, and the numeric values follow declaration
 * order, so reordering members changes them.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public enum RegionEndpointDto
    {
        USEast1,
        USEast2,
        USWest1,
        USWest2,
        CACentral1,
        EUWest1,
        EUCentral1,
        APSoutheast1,
        APSoutheast2,
        APNortheast1
    }
}
