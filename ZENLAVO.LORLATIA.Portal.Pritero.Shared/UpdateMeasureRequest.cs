/*
 * Request for changing a measure on a submittal, found by submittal, system type and measure GUID,
 * with qualifiers, equipment text, quantity and validation flags.
 */
using System.Collections.Generic;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model
{
	public class UpdateMeasureRequest
	{
		public string SubmittalId { get; set; }
		public string SystemTypeId { get; set; }
		public string MeasureGuid { get; set; }
		/// <summary>
		/// The three qualifier lists have no initializer, so they are null until set.
		/// </summary>
		public List<QualifierDto> Qualifiers { get; set; }
		public List<QualifierDto> IncentiveQualifiers { get; set; }
		public List<ConstraintQualifierDto> ConstraintQualifiers { get; set; }
		public string OpportunityGuid { get; set; }
		public string PreEquipment { get; set; }
		public string PostEquipment{ get; set; }
		/// <summary>
		/// Starts at one unless set.
		/// </summary>
		public int Quantity { get; set; } = 1;
		public bool IgnoreQualifierValidation { get; set; }
		public bool CustomerAccountValidated { get; set; }
    }
}
