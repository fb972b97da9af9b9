/*
 * Wraps a channel firm search summary, forwarding its id, channel, core id and firm name to the
 * wrapped object. It adds three display flags kept only on the wrapper.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs
{
    public class ChannelFirmSearchSummaryVM
    {
        private ChannelFirmSearchSummaryDto _model;

        public ChannelFirmSearchSummaryVM(ChannelFirmSearchSummaryDto model)
        {
            _model = model;
        }
        public string Id 
        {
            get => _model.Id;
            set => _model.Id = value;
        }

        public string ChannelId
        {
            get => _model.ChannelId;
            set => _model.ChannelId = value;
        }

        public string CoreId
        {
            get => _model.CoreId;
            set => _model.CoreId = value;
        }

        public string FirmName
        {
            get => _model.FirmName;
            set => _model.FirmName = value;
        }

        /// <summary>
        /// These flags start false and are not written to the wrapped object.
        /// </summary>
        public bool IsFirmSummaryClicked { get; set; }
        public bool ExcludeFromList { get; set; }
        public bool HighlightFirm { get; set; }

    }
}
