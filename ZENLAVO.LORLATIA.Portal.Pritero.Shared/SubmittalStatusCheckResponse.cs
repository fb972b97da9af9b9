/*
 * Returns a submittal's status, number and date; the date is DateTime.MinValue when unset.
 */
using System;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
    public class SubmittalStatusCheckResponse
    {
        public string SubmittalStatus { get; set; }
        public string SubmittalNumber { get; set; }
        public DateTime SubmittalDate { get; set; }
    }
}
