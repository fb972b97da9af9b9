/*
 * A batch of submittals with its type, name, number and notes, last-change time and user, and an
 * optional application and opportunity it may belong to.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchDto
    {
        public string BatchTypeId { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedUser { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// SubmittalIds starts empty, so adding to it needs no null check; BatchTypePropertyValues
        /// starts null.
        /// </summary>
        public List<string> SubmittalIds { get; set; } = new List<string>();
        public string ApplicationId { get; set; }
        public string OpportunityId { get; set; }
        public List<QualifierDto> BatchTypePropertyValues { get; set; }
    }
}
