/*
 * Holds one conversation note and its author details. Every string defaults to empty rather than
 * null, TimeStamp to DateTime.MinValue, Edited to false and IsOwner to true.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class ConversationNoteDto
    {
        public bool Edited { get; set; } = false;
        public bool IsOwner { get; set; } = true;
        public string Guid { get; set; } = string.Empty;
        public string Note { get; set; } = string.Empty;
        public string Username { get; set; } = string.Empty;
        public string Fullname { get; set; } = string.Empty;
        public string Avatar { get; set; } = string.Empty;
        public DateTime TimeStamp { get; set; } = DateTime.MinValue;
    }
}
