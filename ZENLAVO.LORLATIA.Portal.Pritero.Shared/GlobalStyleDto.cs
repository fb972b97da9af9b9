/*
 * Site-wide presentation: header and footer markup with integer heights, extra styling, a
 * submittal report page switch and the redirect behavior. Heights default to 0 and the switch to
 * false.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class GlobalStyleDto
    {
        public string Header { get; set; }
        public string Footer { get; set; }
        public string Styling { get; set; }
        public int HeaderHeight { get; set; }
        public int FooterHeight { get; set; }
        public bool ShowSubmittalReportPage { get; set; }
        public DefaultRedirectBehaviorDto RedirectBehavior { get; set; }
    }
}
