/*
 * Bundles firm records to import with one behaviour value for the whole request; the record list
 * starts empty.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ChannelFirmsImportRequest
    {
        public ChannelFirmImportBehavior FirmImportBehavior { get; set; }
        public List<ChannelFirmImportRecord> FirmsToImport { get; set; } = new List<ChannelFirmImportRecord>();

    }
}
