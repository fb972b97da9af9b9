/*
 * Holds a user's Id and Username strings.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class PortalUserDetailsDto
    {
        public string Id { get; set; }
        public string Username { get; set; }
    }
}
