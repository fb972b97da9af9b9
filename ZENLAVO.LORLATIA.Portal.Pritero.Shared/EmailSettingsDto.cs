/*
 * Mail sender settings: server host, integer port (0 when unset), a socket option kept as text,
 * and the sender's name and address.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class EmailSettingsDto
    {
        public string SocketOptions { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string FromName { get; set; }
        public string FromEmail { get; set; }
    }
}
