/*
 * Request body that updates a document's type and notes; validation requires its Id.
 */
using System.ComponentModel.DataAnnotations;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class UpdateDocumentPropertiesRequest
    {
        [Required]
        public string Id { get; set; }

        public DocumentTypeDto DocumentType { get; set; }
        public string Notes { get; set; }
    }
}
