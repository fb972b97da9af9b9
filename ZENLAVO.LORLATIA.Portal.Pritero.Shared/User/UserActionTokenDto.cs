/*
 * Describes one token: username, id, type, CreatedOn and ValidUntil times, and two firm id lists.
 * FirmsAsMember starts empty while FirmsAsAdministrator is null, and unset times hold
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User
{
    public class UserActionTokenDto
    {
        public string Username { get; set; }
        public string Id { get; set; }
        public UserActionTokenTypeDto TokenType { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ValidUntil { get; set; }
        public List<string> FirmsAsMember { get; set; } = new List<string>();
        public List<string> FirmsAsAdministrator { get; set; }
    }
}
