/*
 * Summary row for one batch: its name, id, number and type, the application and opportunity names,
 * submittal count, creation and last-change data, total incentive value and type property values.
 */
using System;
using System.Collections.Generic;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class BatchSummaryDto
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string BatchTypeId { get; set; }
        public string BatchTypeName { get; set; }
        public string Number { get; set; }
        public string ApplicationName { get; set; }
        public string OpportunityName { get; set; }
        public int SubmittalCount { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public string LastModifiedUser { get; set; }
        /// <summary>
        /// A decimal total keeps exact base-10 amounts when per-submittal values are added up.
        /// </summary>
        public decimal TotalIncentiveValue { get; set; }
        public List<QualifierDto> BatchTypePropertyValues { get; set; }
    }
}
