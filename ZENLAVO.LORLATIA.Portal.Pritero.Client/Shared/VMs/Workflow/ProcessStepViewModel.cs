/*
 * Base class for workflow step view models. It holds the UI state that each concrete step fills
 * and the page reads: visibility, the disabled and focus flags, validation flags and message, and
 * channel. Subclasses supply their own enablement, Next-button validation and error clearing.
 * ReformatExpression puts a parent qualifier's value into a formula expression, adjusts each match
 * through Expression.FormatExpressionValue, then resolves date-times and formula functions.
 * GetCreateSubmittalRequest builds a submittal request from this step's channel and the signed-in
 * user's claims.
 */
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Workflow;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;
using Microsoft.AspNetCore.Components.Authorization;
using System.Text.RegularExpressions;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs.Workflow
{
    public abstract class ProcessStepViewModel
    {
        public string Id { get; set; } = string.Empty;
        public string DisplayTitle { get; set; } = string.Empty;
        public int ExecutionOrder { get; set; }
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Steps start disabled, and IsValid starts false, so a step counts as invalid until a
        /// validation sets it.
        /// </summary>
        public bool IsStepDisabled { get; set; } = true;
        public bool IsValidating { get; set; } = false;
        public bool IsValid { get; set; } = false;
        public bool FocusedStep { get; set; } = false;
        public string ValidationErrorMessage { get; set; } = string.Empty;
        public string ChannelId { get; set; } = string.Empty;
        public bool SkipInProcessing { get; set; }
        public ProcessStepDto? _model;

        public abstract bool Enabled();
        public abstract bool ValidateNextButtonOnClick();
        public abstract void ClearErrorMessages();

        /// <summary>
        /// matchGroup must hold at least one match, because First() throws on an empty list;
        /// lengthDiff is an extra offset added to every per-match shift.
        /// </summary>
        public string ReformatExpression(string expression, List<Match> matchGroup, string parentType, QualifierDto parentQualifier, int lengthDiff)
        {
            int originalLength = expression.Length;

            // This replaces every occurrence of the first match's text, not just one. Text and
            // Date values are wrapped in double quotes, Email values are lowercased, and other
            // types use the raw value. A null value becomes empty, quoted for Text and Date. Type
            // names are compared case-insensitively.
            expression = expression.Replace(matchGroup.First().Value,
                parentType.ToLower() == InputValueType.Text.ToString().ToLower() || parentType.ToLower() == InputValueType.Date.ToString().ToLower()
                ? "\"" + parentQualifier.GetValueObject()?.ToString() + "\""
                : parentType.ToLower() == InputValueType.Email.ToString().ToLower() ? (parentQualifier.GetValueObject()?.ToString() ?? "").ToLower()
                : parentQualifier.GetValueObject()?.ToString() ?? "");

            // This is how much shorter the expression became, for example a length of 40 going to
            // 34 gives 6.
            int matchLengthDiff = originalLength - expression.Length;
            int totalMatchCount = matchGroup.Count;
            matchGroup.OrderBy(x => x.Index).ToList().ForEach(match =>
            {
                var matchIndex = matchGroup.IndexOf(match);
                // The divisor uses the match's position in the unsorted list. With 3 matches and a
                // shrink of 6, indices 0, 1 and 2 give 2, 3 and 6 plus lengthDiff, using integer
                // division. It is never zero because matchIndex is below the count.
                int lenDiff = matchLengthDiff / (totalMatchCount - matchIndex) + lengthDiff;
                expression = Expression.FormatExpressionValue(parentType, expression, parentQualifier.GetValueObject()?.ToString(), match, lenDiff);
            });

            // These run after every match is handled, so they work on the fully substituted text.
            expression = Expression.HandleDateTimes(expression);
            expression = ExpressionValidator.HandleAllFormulaFunctions(expression);

            return expression;
        }

        public CreateSubmittalRequest GetCreateSubmittalRequest(string channelFirmId, AuthenticationState authState, string submittalName = "")
        {
            // Claims are found by the standard nameidentifier and name claim types.
            // SingleOrDefault gives null when a claim is absent and throws if it appears more than
            // once.
            return new CreateSubmittalRequest
            {
                Name = submittalName,
                ChannelId = ChannelId,
                ChannelFirmId = channelFirmId,
                CoreUserId = authState.User.Claims
                    .SingleOrDefault(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value,

                CoreUserName = authState.User.Claims
                    .SingleOrDefault(x => x.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name")?.Value
            };
        }
    }
}
