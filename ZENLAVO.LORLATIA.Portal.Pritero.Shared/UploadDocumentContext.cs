/*
 * Context for a document upload: its submittal, firm and channel, with separate user access scope
 * lists for reading, modifying and deleting.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UploadDocumentContext
    {
        public string SubmittalId { get; set; } = "";
        
        public string ChannelFirmId { get; set; } = "";
        
        /// <summary>
        /// Only ChannelId is marked required; submittal and firm ids default to empty strings.
        /// </summary>
        [Required]
        public string ChannelId { get; set; }

        public List<DocumentUserAccessScopeDto> ReadUserAccessScopes { get; set; } = new List<DocumentUserAccessScopeDto>();
        public List<DocumentUserAccessScopeDto> ModifyUserAccessScopes { get; set; } = new List<DocumentUserAccessScopeDto>();
        public List<DocumentUserAccessScopeDto> DeleteUserAccessScopes { get; set; } = new List<DocumentUserAccessScopeDto>();
    }
}
