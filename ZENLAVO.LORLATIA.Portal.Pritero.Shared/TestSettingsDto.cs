/*
 * Controls test mode for guests and for channel users, with lists of firms and email expressions
 * that stay null until set.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class TestSettingsDto
    {
        public bool GuestTestModeEnabled { get; set; }
        public bool ChannelUserTestModeEnabled { get; set; }
        public List<string> TestModeFirms { get; set; }
        public List<string> TestModeEmailExpressions { get; set; }
    }
}
