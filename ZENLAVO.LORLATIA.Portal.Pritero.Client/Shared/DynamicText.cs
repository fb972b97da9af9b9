/*
 * Resolves display keys used by client pages into text set on a page style, and falls back to the
 * key itself. The first GetReplacementText overload switches on a fixed set of keys. Each key maps
 * to one string property of the style's StaticStyle, read with null-conditional access, so a
 * missing style or StaticStyle yields null instead of an exception. A key that is unmatched,
 * resolves to null or empty, or throws while being read is returned unchanged. The second overload
 * returns an empty string for every input.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared
{
    public static class DynamicText
    {
        /// <summary>
        /// Returns the configured text for text, or text itself when none is found. If text is
        /// null, the default case sets s to null and the fallback copies null back, so the method
        /// returns null.
        /// </summary>
        public static string GetReplacementText(ProjectBuilderPageStyleDto pageStyle, string text)
        {
            // Every path through the switch and the catch assigns s, so it is always set before
            // the empty check below.
            string s;

            try
            {
                // Matching is ordinal and case-sensitive: "ProjectNameLabel" does not match the
                // "projectNameLabel" case and falls to the default.
                switch (text)
                {
                    case "projectSummaryTitle":
                        s = pageStyle?.StaticStyle?.ProjectSummaryTitle;
                        break;

                    case "addOpportunityTitle":
                        s = pageStyle?.StaticStyle?.AddOpportunityCardTitle;
                        break;

                    case "projectNameLabel":
                        s = pageStyle?.StaticStyle?.ProjectNameLabel;
                        break;

                    case "serviceAreaLabel":
                        s = pageStyle?.StaticStyle?.ServiceAreaLabel;
                        break;

                    case "zipCodeLabel":
                        s = pageStyle?.StaticStyle?.ZipCodeLabel;
                        break;

                    case "zipCodeSearchButton":
                        s = pageStyle?.StaticStyle?.ZipCodeSearchButton;
                        break;

                    case "applicationLabel":
                        s = pageStyle?.StaticStyle?.ApplicationLabel;
                        break;

                    case "applicationQualifierLabel":
                        s = pageStyle?.StaticStyle?.ApplicationQualifierLabel;
                        break;

                    case "incentiveLabel":
                        s = pageStyle?.StaticStyle?.IncentiveLabel;
                        break;

                    case "incentiveQualifierLabel":
                        s = pageStyle?.StaticStyle?.IncentiveQualifierLabel;
                        break;

                    case "accountLabel":
                        s = pageStyle?.StaticStyle?.AccountNumberLabel;
                        break;

                    case "additionalInformationLabel":
                        s = pageStyle?.StaticStyle?.AdditionalInformationLabel;
                        break;

                    case "validateAccountButton":
                        s = pageStyle?.StaticStyle?.ValidateAccountButton;
                        break;

                    case "previewButton":
                        s = pageStyle?.StaticStyle?.PreviewButton;
                        break;

                    case "utilityTypeLabel":
                        s = pageStyle?.StaticStyle?.UtilityTypeLabel;
                        break;

                    case "calculatedIncentiveLabel":
                        s = pageStyle?.StaticStyle?.CalculatedIncentiveLabel;
                        break;

                    case "postEquipmentLabel":
                        s = pageStyle?.StaticStyle?.PostEquipmentLabel;
                        break;

                    case "postEquipmentNotSelectedText":
                        s = pageStyle?.StaticStyle?.PostEquipmentNotSelectedText;
                        break;

                    // Some keys map to properties whose names differ from the key, as here and in
                    // the other postEquipmentSearch cases. Renaming either the key or the property
                    // means this table must be updated to match.
                    case "postEquipmentSearchQplIdLabel":
                        s = pageStyle?.StaticStyle?.QplIdLabel;
                        break;

                    case "postEquipmentSearchManufacturerLabel":
                        s = pageStyle?.StaticStyle?.ManufacturerLabel;
                        break;

                    case "postEquipmentSearchIncludeQualifiedEquipmentLabel":
                        s = pageStyle?.StaticStyle?.IncludeQualifiedEquipmentLabel;
                        break;

                    case "postEquipmentSearchModelLabel":
                        s = pageStyle?.StaticStyle?.ModelLabel;
                        break;

                    case "postEquipmentSearchCriteriaLabel":
                        s = pageStyle?.StaticStyle?.SearchCriteriaLabel;
                        break;

                    case "previewLabel":
                        s = pageStyle?.StaticStyle?.PreviewLabel;
                        break;

                    case "addOpportunityLabel":
                        s = pageStyle?.StaticStyle?.AddOpportunityCardLabel;
                        break;

                    case "incentiveNoValueText":
                        s = pageStyle?.StaticStyle?.IncentiveNoValue;
                        break;

                    case "incentiveFailedText":
                        s = pageStyle?.StaticStyle?.IncentiveFailed;
                        break;

                    case "validAccountText":
                        s = pageStyle?.StaticStyle?.ValidAccountText;
                        break;

                    case "invalidAccountText":
                        s = pageStyle?.StaticStyle?.InvalidAccountText;
                        break;

                    case "projectNameSection":
                        s = pageStyle?.StaticStyle?.ProjectNameSection;
                        break;

                    // The ps-prefixed keys read the ProjectSubmittal properties of StaticStyle.
                    case "psStatusLabel":
                        s = pageStyle?.StaticStyle?.ProjectSubmittalStatusLabel;
                        break;

                    case "psTermsAndConditionsLabel":
                        s = pageStyle?.StaticStyle?.ProjectSubmittalTermsAndConditionsLabel;
                        break;

                    case "psEditButton":
                        s = pageStyle?.StaticStyle?.ProjectSubmittalEditButton;
                        break;

                    case "psSubmitButton":
                        s = pageStyle?.StaticStyle?.ProjectSubmittalSubmitButton;
                        break;

                    case "projectSubmittedMessage":
                        s = pageStyle?.StaticStyle?.ProjectSubmittedMessage;
                        break;

                    // Unknown keys pass through unchanged; the fallback below would give the same
                    // result anyway.
                    default:
                        s = text;
                        break;
                }
            }
            catch
            {
                // An exception thrown while reading a property lands here, and the empty check
                // below turns the empty string into the key.
                s = string.Empty;
            }

            // A configured empty string is treated like a missing one: with ZipCodeLabel set to
            // "", the key "zipCodeLabel" comes back as "zipCodeLabel". A whitespace-only value is
            // not empty, so it is returned as is.
            if (string.IsNullOrEmpty(s))
            {
                s = text;
            }

            return s;
        }

        /// <summary>
        /// Reads none of channel, applicationId, incentiveTemplateId or name, and returns an empty
        /// string for every call.
        /// </summary>
        public static string GetReplacementText(ChannelDto channel, string applicationId, string incentiveTemplateId, string name)
        {
            return string.Empty;
        }
    }
}
