/*
 * Returns a list of UserActionTokenDto; TotalRecordCount is a separate int, not derived from the
 * list.
 */
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class UserActionTokenResponse
    {
        public List<UserActionTokenDto> UserActionTokens { get; set; }
        public int TotalRecordCount { get; set; }
    }
}
