// Stand-in for the portal's backend API server: password reset and accounts made from invitations.
namespace PortalApi
{
    public static class AccountEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
        }
    }
}
