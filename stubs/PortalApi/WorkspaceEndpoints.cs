// Stand-in for the portal's backend API server: the signed-in frame: the user's channel workspace and the EULA.
namespace PortalApi
{
    public static class WorkspaceEndpoints
    {
        public static void Map(IEndpointRouteBuilder api)
        {
        }
    }
}
