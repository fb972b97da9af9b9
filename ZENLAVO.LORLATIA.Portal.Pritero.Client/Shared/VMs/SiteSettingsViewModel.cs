/*
 * Wraps a site settings DTO for the client, and every property below reads from and writes to the
 * held _model with no validation in between, while Id can only be read.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class SiteSettingsViewModel
    {
        /// <summary>
        /// Backing object for all the properties; since the field is public it can be replaced, and
        /// later reads then follow the new object.
        /// </summary>
        public SiteSettingsDto _model;

        public SiteSettingsViewModel(SiteSettingsDto model)
        {
            _model = model;
        }

        public string Id { get { return _model.Id; } }
        public string SiteName { get { return _model.SiteName; }  set { _model.SiteName = value; } }
        public string DatabaseVersion { get { return _model.DatabaseVersion; } set { _model.DatabaseVersion = value; } }
        public S3DocumentRepositoryDto DefaultDocumentRepository { get { return _model.DefaultDocumentRepository; } set { _model.DefaultDocumentRepository = value; } }
        public SiteChannelSettingsDto DefaultChannelSettings { get { return _model.DefaultChannelSettings; } set { _model.DefaultChannelSettings = value; } }
        public EmailSettingsDto EmailSettings { get { return _model.EmailSettings; } set { _model.EmailSettings = value; } }
    }
}
