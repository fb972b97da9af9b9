/*
 * Holds the fixed text for the project builder: labels, button captions and messages for service
 * area and zip search, equipment and model search, account checks, qualifiers and incentives,
 * navigation, the project summary and submittal. HideQPLSearch is the only member that is not a
 * string, and every string is null until set.
 */
namespace ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project
{
    public class ProjectBuilderStaticStyleDto
    {
        public string ServiceAreaLabel { get; set; }
        public string ZipCodeLabel { get; set; }
        public string ZipCodeSearchButton { get; set; }
        public string ApplicationLabel { get; set; }
        /// <summary>
        /// Text for the case where no post-equipment is selected.
        /// </summary>
        public string PostEquipmentNotSelectedText { get; set; }
        public string QplIdLabel { get; set; }
        /// <summary>
        /// A bool that defaults to false when the payload never sets it.
        /// </summary>
        public bool HideQPLSearch { get; set; }
        public string ManufacturerLabel { get; set; }
        public string IncludeQualifiedEquipmentLabel { get; set; }
        public string ModelLabel { get; set; }
        public string SearchCriteriaLabel { get; set; }
        public string AddOpportunityCardTitle { get; set; }
        public string AddOpportunityCardLabel { get; set; }
        public string AccountNumberLabel { get; set; }
        public string ValidateAccountButton { get; set; }
        public string ApplicationQualifierLabel { get; set; }
        public string IncentiveLabel { get; set; }
        public string ProjectBuilderNavigationButtonLabel { get; set; }
        public string FirmDashboardNavigationButtonLabel { get; set; }
        public string ProjectSummaryTitle { get; set; }
        public string ProjectNameLabel { get; set; }
        public string IncentiveQualifierLabel { get; set; }
        public string AdditionalInformationLabel { get; set; }
        public string PreviewButton { get; set; }
        public string UtilityTypeLabel { get; set; }
        public string CalculatedIncentiveLabel { get; set; }
        public string PostEquipmentLabel { get; set; }
        public string PreviewLabel { get; set; }
        /// <summary>
        /// This text and the next one cover an incentive with no value and an incentive whose
        /// calculation failed.
        /// </summary>
        public string IncentiveNoValue { get; set; }
        public string IncentiveFailed { get; set; }
        /// <summary>
        /// Paired texts for a valid account result and an invalid one.
        /// </summary>
        public string ValidAccountText { get; set; }
        public string InvalidAccountText { get; set; }
        public string ProjectNameSection { get; set; }
        public string ProjectSubmittalStatusLabel { get; set; }
        public string ProjectSubmittalTermsAndConditionsLabel { get; set; }
        public string ProjectSubmittalEditButton { get; set; }
        public string ProjectSubmittalSubmitButton { get; set; }
        public string ProjectSubmittedMessage { get; set; }
    }
}
