/*
 * Holds a user's Id, Username and FullName as strings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class PortalUserSummaryDto
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string FullName { get; set; }
    }
}
