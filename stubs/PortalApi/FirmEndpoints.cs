// Stand-in for the portal's backend API server: firm registration, joining a firm by link code, the public status check.
namespace PortalApi
{
    public static class FirmEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
        }
    }
}
