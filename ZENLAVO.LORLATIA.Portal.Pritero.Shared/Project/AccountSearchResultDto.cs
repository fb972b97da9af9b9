/*
 * One search hit: two lines of display text and the matching id.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class AccountSearchResultDto
    {
        public string DisplayText1 { get; set; }
        public string DisplayText2 { get; set; }
        public string Id { get; set; }
    }
}
