/*
 * Response carrying a channel hash and a list of batch type hashes, empty by default.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class WorkspaceHashesResponse
    {
        public string ChannelHash { get; set; }
        public List<string> BatchTypeHashes { get; set;} = new List<string>();
    }
}
