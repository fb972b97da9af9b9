/*
 * Shows a submittal as a read-only project summary page and lets the user submit it, sign its
 * terms, edit it again or leave. OnInitializedAsync loads the submittal from the API and works out
 * whether it can still be edited and whether the user holds the Guest role. The render tree is
 * built by hand inside an AuthorizeView, and what it shows depends on these fields. If the
 * submittal can be edited, the page lists its sections with Edit and Submit buttons. If it cannot,
 * the page shows a completion panel. Event handlers change the shared flags (IsProcessing,
 * SubmittingError, the visibility flags and the submittal itself), and the next render shows the
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Mobsites.Blazor;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.Dialogs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Authorization;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  /// <summary>
  /// The two route segments bind to the ChannelID and SubmittalId parameters below. The cascaded
  /// Channel, IsGuest and AuthorizationResourceContext values come from the surrounding UserLayout.
  /// </summary>
  [Layout(typeof(UserLayout))]
  [Route("/{ChannelID}/projectsummary/{SubmittalId}")]
  public class ProjectSummary : ComponentBase
  {
    /// <summary>
    /// Emitted as raw markup at the start of every render. The crop container is 100px tall with
    /// overflow hidden, while the signature embed is 140px tall with a 3px top margin, so about the
    /// lower 43px of the signature image is cut off.
    /// </summary>
    private const string Styles = @"<style>
  label {
    margin-bottom: 0;
  }

  .l-section-separator {
    margin: 0.5em 0;
  }

  .l-projectsummary-section {
    margin: 0 0 5px 0;
  }

  .terms-and-conditions-textarea {
    background-color: #eee;
    overflow: hidden;
    height: fit-content;
    max-height: 300px;
    border: 1px solid #000;
    overflow-y: auto;
    padding: 0 15px 0;
  }

  .terms-and-conditions-checkbox {
    outline: 1px solid #000;
    align-self: center;
  }

  .crop-container {
    height: 100px;
    overflow: hidden;
  }

    .crop-container embed {
      margin-top: 3px;
      margin-bottom: -50px;
    }
</style>";

    /// <summary>
    /// Inserted between consecutive sections and between measures, and spaced by the
    /// .l-section-separator rule in Styles.
    /// </summary>
    private const string SectionSeparator = "<div class=\"l-section-separator\"></div>";

    /// <summary>
    /// Filled by the component reference capture in BuildSignatureWindowContent, so it stays null
    /// until the signature window has rendered its SignaturePad. OnSignatureChange dereferences it.
    /// </summary>
    private SignaturePad? signaturePad;

    /// <summary>
    /// Used by Print to call a JavaScript function named printInvoke, which has to exist in the
    /// host page's scripts.
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Source of the submittal and application details, and the target for status and signature
    /// updates.
    /// </summary>
    [Inject]
    private ApiClientService APIClient { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;

    [Inject]
    private IAuthService AuthService { get; set; } = default!;

    /// <summary>
    /// Read in OnInitializedAsync to get the current user's claims for the guest check.
    /// </summary>
    [Inject]
    public AuthenticationStateProvider AuthProvider { get; set; } = default!;

    /// <summary>
    /// Used as a relative path prefix when navigating to the project builder, the firm dashboard
    /// and logout.
    /// </summary>
    [Parameter]
    public string? ChannelID { get; set; }

    /// <summary>
    /// Passed to GetSubmittal on load and sent back in the submit request.
    /// </summary>
    [Parameter]
    public string? SubmittalId { get; set; }

    /// <summary>
    /// Dereferenced with the null-forgiving operator throughout, so the layout has to cascade it
    /// before OnInitializedAsync runs. The role check there reads its Id first.
    /// </summary>
    [CascadingParameter(Name = "Channel")]
    public UserChannelDto? Channel { get; set; }

    /// <summary>
    /// Arrives as a cascaded value, but OnInitializedAsync overwrites it from the Guest role claim.
    /// Both the submit handler and the submit window read that computed value.
    /// </summary>
    [CascadingParameter(Name = "IsGuest")]
    public bool IsGuest { get; set; }

    /// <summary>
    /// Handed to AuthorizeView as the resource that the CanBuildProject policy is evaluated
    /// against.
    /// </summary>
    [CascadingParameter(Name = "AuthorizationResourceContext")]
    public AuthorizationResourceContext? AuthorizationResourceContext { get; set; }

    /// <summary>
    /// Shown in red under the buttons whenever it is not empty. It also gates the channel version
    /// check in SubmitButtonOnClickHandler, which only runs while this is still empty.
    /// </summary>
    string SubmittingError { get; set; } = string.Empty;

    /// <summary>
    /// Loads everything the render needs. Until the awaited calls finish, Submittal is null, and
    /// BuildAuthorizedContent renders neither the summary nor the completion panel, only the
    /// modals.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
      // The role check runs against the cascaded channel's Id with Guest as the required role,
      // before any data is fetched. Channel must be non-null at this point.
      UserLayoutBase.CheckUserHasRequiredRole(NavigationManager, Channel!.Id, ChannelUserRoleType.Guest);

      // May return null. Every use below, and both render branches, check for that before reading
      // the submittal.
      Submittal = await APIClient.GetSubmittal(SubmittalId);

      // NullReferenceExceptions seen when `Submittal` is null and `Channel` attempted to be accessed.
      if (Submittal is not null)
      {
        // The agreement is cleared on every load, so the user has to tick the checkbox again on
        // each visit. While terms are shown, NeedToSignTermsAndConditions is therefore true, and
        // Submit stays disabled, until the box is ticked.
        Submittal.TermsAndConditionsAgreement = false;

        // The submittal counts as complete when the channel's editable expression evaluates to
        // false for it. In that case the completion panel replaces the summary on first render.
        // For example, an expression that holds only for draft statuses makes a submitted one show
        // as complete.
        SubmitComplete = !SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(Channel.SubmittalEditableQualifyingExpression, Submittal);

        // Fetched only when a submittal exists, because the application id comes from it.
        ApplicationDetails = await APIClient.GetApplicationDetails(Channel.Id, Submittal.ApplicationId, null);
      }

      var authState = await AuthProvider.GetAuthenticationStateAsync();
      // The user counts as a guest when any Role claim has the exact value Guest. Guests get the
      // in-page completion panel after submitting; other users get the modal window instead.
      IsGuest = authState.User.HasClaim(x => x.Type == ClaimTypes.Role && x.Value == "Guest");

    }

    /// <summary>
    /// Central state for the page. It is loaded once on init and replaced by the API response after
    /// a successful submit, and every render reads it.
    /// </summary>
    SubmittalDto? Submittal { get; set; }
    ApplicationDetailsDto? ApplicationDetails { get; set; }

    /// <summary>
    /// Chooses between the summary branch and the completion panel in BuildAuthorizedContent. It is
    /// set on init and set to true after a guest submits.
    /// </summary>
    bool SubmitComplete { get; set; }

    /// <summary>
    /// Drives the modal window shown after a non-guest submit. The window has no close actions and
    /// offers navigation buttons instead.
    /// </summary>
    bool IsSubmitWindowVisible { get; set; }

    /// <summary>
    /// Set by the Sign Agreement button, cleared by Cancel and Save, and kept in step with the
    /// window's own close through VisibleChanged.
    /// </summary>
    bool IsSignaturePadVisible { get; set; }
    /// <summary>
    /// Computed on every read; the setter stores nothing. With terms hidden it returns false. With
    /// terms shown and the signature pad on, it is true until the box is ticked and a signature
    /// exists. With terms shown and no pad, only the tick matters. Submit's Enabled expression
    /// negates it.
    /// </summary>
    bool NeedToSignTermsAndConditions
    {
      get => Channel!.ProjectBuildStyle.ShowTermsAndConditions
          ? Channel!.ProjectBuildStyle.ShowSignaturePad ? !Submittal!.TermsAndConditionsAgreement || string.IsNullOrEmpty(Submittal.ApplicantSignature) : !Submittal!.TermsAndConditionsAgreement
          : Channel!.ProjectBuildStyle.ShowTermsAndConditions;
      set
      {
      }
    }

    /// <summary>
    /// Latest data URL from the pad, refreshed on every stroke change. It is copied into the
    /// submittal only when the user presses Save.
    /// </summary>
    string? Signature { get; set; }

    /// <summary>
    /// While true, both buttons are disabled and the Submit button shows a spinner with
    /// "Submitting...".
    /// </summary>
    bool IsProcessing { get; set; }

    #region Project builder redirect modal variables and methods

    /// <summary>
    /// Shown through SuccessDialog when the API reports mismatched versions. The dialog's Finished
    /// callback sends the user to the project builder through EditButtonOnClickHandler.
    /// </summary>
    private bool IsProjectBuilderRedirectModalVisible { get; set; } = false;

    private string? ProjectBuilderRedirectModalTitle { get; set; }

    private string? ProjectBuilderRedirectModalContent { get; set; }

    #endregion

    #region Submittal methods

    /// <summary>
    /// Submits the current submittal. Each failure path resets IsProcessing and returns before the
    /// success steps run, so a failed submit leaves the summary in place with an error or the
    /// redirect dialog.
    /// </summary>
    protected async Task SubmitButtonOnClickHandler()
    {
      // Hard check against Conduit's BaseProjectBuilder - CannotSubmitChannelVersion
      if (Channel!.ActiveVersion != Submittal!.ChannelVersion && string.IsNullOrEmpty(SubmittingError))
      {
        // Returns without calling the API, and the re-render shows the message. Because the check
        // needs SubmittingError to be empty, a second click with this message still set skips the
        // check and reaches the API. There a "Mismatched versions" response opens the redirect
        // dialog.
        SubmittingError = "Submittal's channel version does not match current channel version. Edit submittal to sync versions before submitting.";
        return;
      }

      // Set before the first await. Blazor renders once when an async handler yields, so the
      // spinner and disabled buttons appear while the request is in flight.
      IsProcessing = true;

      try
      {
        // The request carries the agreement flag and the signature stored on the current
        // submittal. The checkbox and Save update those fields beforehand.
        var updatedSubmittal = await APIClient.UpdateSubmittalStatus(new SubmitSubmittalRequest
        {
          ChannelId = Channel!.Id,
          SubmittalId = SubmittalId!,
          AgreedToTermsAndConditions = Submittal!.TermsAndConditionsAgreement,
          ApplicantSignature = Submittal.ApplicantSignature,
        });

        // The returned submittal replaces the local one. The next render re-evaluates the editable
        // expression against its new status, which can disable Edit and Submit.
        Submittal = updatedSubmittal;
      }
      catch (APIResponseException apiResponseException)
      {
        // Errors are recognized by substrings of the response description. The message is the text
        // after the last ": " in the first comma-separated piece that contains "detail", with
        // surrounding quotes trimmed. For example, a piece reading "detail": "Missing signature"
        // yields Missing signature.
        if (apiResponseException.Description.Contains("Missing agreement") || apiResponseException.Description.Contains("Missing signature"))
        {
          this.SubmittingError = apiResponseException.Description.Split(',').First(x => x.Contains("detail")).Split(": ").Last().Trim('\"');
        }
        else if (apiResponseException.Description.Contains("Mismatched versions"))
        {
          // No error text is set here. The dialog rendered at the end of BuildAuthorizedContent
          // becomes visible on the next render.
          this.ProjectBuilderRedirectModalTitle = "Redirecting to Project Builder...";
          this.ProjectBuilderRedirectModalContent = "New updates to the application are available, please review any additional requirements before submitting the application.";
          this.IsProjectBuilderRedirectModalVisible = true;
        }
        else if (apiResponseException.Description.Contains("Submittal is invalid"))
        {
          // Uses the same detail extraction as the agreement and signature case above.
          this.SubmittingError = apiResponseException.Description.Split(',').First(x => x.Contains("detail")).Split(": ").Last().Trim('\"');
        }
        else
        {
          SubmittingError = "An error occurred while submitting project. Please contact the program administrator if this problem persists";
        }

        // Clears the processing state before leaving, so the buttons become usable again for a
        // retry.
        IsProcessing = false;
        return;
      }
      catch
      {
        // Any other exception type gets the same generic message as an unrecognized API error.
        SubmittingError = "An error occurred while submitting project. Please contact the program administrator if this problem persists";
        IsProcessing = false;
        return;
      }

      // Guests switch the page to the completion panel in place. Other users keep the summary,
      // with the Project Submitted modal over it.
      if (IsGuest)
      {
        SubmitComplete = true;
      }
      else
      {
        IsSubmitWindowVisible = true;
      }

      IsProcessing = false;
    }

    /// <summary>
    /// Keeps the current address and swaps only the page segment. The whole URI is lower-cased
    /// first, so the match works whatever casing the address had, and the channel and submittal
    /// segments are passed on in lower case. For example, .../Chan/projectsummary/42 becomes
    /// .../chan/ProjectBuilderV2/42 when workflow v2 is on.
    /// </summary>
    protected void EditButtonOnClickHandler()
    {
      if (Channel!.WorkflowV2Enabled)
      {
        NavigationManager.NavigateTo(NavigationManager.Uri.ToLower().Replace("projectsummary", "ProjectBuilderV2") ?? "");
      }
      else
      {
        NavigationManager.NavigateTo(NavigationManager.Uri.ToLower().Replace("projectsummary", "ProjectBuilderCards") ?? "");
      }
    }

    /// <summary>
    /// Changes only the in-memory flag; nothing is saved until submit sends it. The EventCallback
    /// triggers a re-render, which re-evaluates NeedToSignTermsAndConditions and the Submit
    /// button's Enabled state.
    /// </summary>
    private void AcceptanceChanged(bool value)
    {
      Submittal!.TermsAndConditionsAgreement = value;
    }
    #endregion

    #region JavaScript interop stuff

    /// <summary>
    /// Called from the Print button on the completion panel.
    /// </summary>
    private async Task Print()
    {
      await Js.InvokeVoidAsync("printInvoke");
    }

    #endregion

    /// <summary>
    /// Fired by the pad on each change. It pulls the whole drawing as a data URL rather than
    /// reading it from the event arguments.
    /// </summary>
    private async Task OnSignatureChange(ChangeEventArgs eventArgs)
    {
      Signature = await signaturePad!.ToDataURL();
    }

    /// <summary>
    /// Copies the pending signature onto the submittal and saves it to the server before closing
    /// the window. The handler returns void, so Blazor's automatic render happens when the first
    /// await yields. StateHasChanged is needed for the closed window and the new signature image to
    /// appear. If the save throws, the lines after it do not run and the window stays open.
    /// </summary>
    private async void SaveSignature()
    {
      Submittal!.ApplicantSignature = Signature;
      await UpdateSubmittalSignature();
      IsSignaturePadVisible = false;
      StateHasChanged();
    }

    /// <summary>
    /// Starts a fresh build. Unlike EditButtonOnClickHandler, the path has no submittal id and is
    /// relative to the app's base URI.
    /// </summary>
    private void GoToProjectBuilder()
    {
      if (Channel!.WorkflowV2Enabled)
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderV2");
      }
      else
      {
        NavigationManager.NavigateTo($"{ChannelID}/ProjectBuilderCards");
      }
    }

    /// <summary>
    /// Saves only the signature field, keyed by the submittal's Id. A false result from the API
    /// becomes an exception, which stops SaveSignature before it closes the window.
    /// </summary>
    private async Task UpdateSubmittalSignature()
    {
      bool result = await APIClient.UpdateSubmittalSignature(new UpdateSubmittalSignatureRequest
      {
        SubmittalId = Submittal!.Id,
        ApplicantSignature = Submittal.ApplicantSignature,
      });
      if (!result)
      {
        throw new Exception("Submittal terms and conditions not updated.");
      }
    }

    /// <summary>
    /// Root render. Sequence numbers are fixed per call site rather than per emitted frame, so the
    /// diff can match frames between renders. Loops reuse the same numbers on each pass.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.AddMarkupContent(0, Styles);
      builder.OpenElement(1, "main");
      builder.AddAttribute(2, "role", "main");
      builder.AddAttribute(3, "id", "main");
      builder.OpenComponent<AuthorizeView>(4);
      builder.AddAttribute(5, "Policy", "CanBuildProject");
      builder.AddAttribute(6, "Resource", AuthorizationResourceContext);
      // The authentication state argument is ignored, and the fragment renders
      // BuildAuthorizedContent into AuthorizeView's output.
      builder.AddAttribute(7, "Authorized", (RenderFragment<AuthenticationState>)(auth => BuildAuthorizedContent));
      builder.AddAttribute(8, "NotAuthorized", (RenderFragment<AuthenticationState>)(auth => content =>
      {
        content.AddContent(9, "You are not authorized to access this resource.");
      }));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Has three outcomes. No submittal shows only the trailing modals. An editable submittal shows
    /// the full summary. A complete one shows the completion panel. The three windows at the end
    /// are emitted in every case.
    /// </summary>
    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
      if (Submittal != null && !SubmitComplete)
      {
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "row");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "col-12");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "l-page-title");
        builder.OpenElement(16, "h1");
        // Headings and labels here are looked up by key from the channel's build style through
        // DynamicText, not hard-coded.
        builder.AddContent(17, DynamicText.GetReplacementText(Channel!.ProjectBuildStyle, "projectSummaryTitle"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "row");
        builder.AddMarkupContent(20, "<div class=\"col-sm-1\"></div>");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "col-sm-10");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "l-projectsummary-container");

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "row l-projectsummary-section");
        builder.AddAttribute(27, "id", "section-service-area");
        // Each section is a row with a col-md-2 label column from RenderSectionLabel and a
        // col-md-10 data column.
        RenderSectionLabel(builder, 28, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "serviceAreaLabel"));
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "col-md-10");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "l-projectsummary-data-content");
        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "row l-projectsummary-data-content-row");
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "col-md-3 col-sm-6");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "l-projectsummary-label-content");
        builder.OpenElement(39, "label");
        builder.AddContent(40, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "zipCodeLabel"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "col-md-9 col-sm-6");
        builder.OpenElement(43, "label");
        builder.AddContent(44, Submittal.ZipCode);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(45, SectionSeparator);

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "row l-projectsummary-section");
        builder.AddAttribute(48, "id", "section-application");
        RenderSectionLabel(builder, 49, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "applicationLabel"));
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "col-md-10");
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "l-projectsummary-data-content");
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "row l-projectsummary-data-content-row");
        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class", "col-12");
        builder.OpenElement(58, "label");
        builder.AddContent(59, Submittal.ApplicationDescription);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(60, SectionSeparator);

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "row l-projectsummary-section");
        builder.AddAttribute(63, "id", "section-application-qualifier");
        RenderSectionLabel(builder, 64, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "applicationQualifierLabel"));
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "col-md-10");
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "l-projectsummary-data-content");
        if (Submittal is not null && Submittal.ApplicationQualifiers is not null)
        {
          // Only visible qualifiers are listed, ordered by the Index of the application input with
          // the same Name. Single requires exactly one channel application with the submittal's
          // ApplicationId, and exactly one input of that name, or the render throws.
          if (Submittal.ApplicationQualifiers.Where(x => x.IsVisible).Count() > 0)
          {
            foreach (QualifierDto qualifier in Submittal.ApplicationQualifiers.Where(x => x.IsVisible).OrderBy(x => Channel.Applications.Single(y => y.ApplicationId == Submittal.ApplicationId).ApplicationInputs.Single(y => y.Name == x.Name).Index).ToList())
            {
              // Every row shares sequence 69. RenderQualifierRow wraps its frames in a region,
              // which keeps them distinct across iterations.
              RenderQualifierRow(builder, 69, "row l-projectsummary-data-content-row", qualifier, false);
            }
          }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(70, SectionSeparator);

        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "row l-projectsummary-section");
        builder.AddAttribute(73, "id", "section-incentive-qualifier");
        RenderSectionLabel(builder, 74, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "incentiveQualifierLabel"));
        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "col-md-10");
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "l-projectsummary-data-content");

        if (Submittal is not null && Submittal.Measures is not null && Submittal.Measures.Count > 0)
        {
          // One-based counter, compared with the measure count further down to decide whether a
          // separator follows this measure.
          var measureCount = 1;
          foreach (MeasureDto measure in Submittal.Measures)
          {
            // The application lookup is assumed to succeed, but the opportunity can be null when
            // no opportunity has the measure's guid. In that case incentive is null as well.
            var opportunity = Channel.Applications.FirstOrDefault(x => x.ApplicationId == Submittal.ApplicationId)!.ProjectOpportunities.FirstOrDefault(x => x.Guid == measure.ProductOpportunityGuid);
            // When an opportunity exists, it must contain exactly one incentive with the measure's
            // incentive qualifier Id, or Single throws.
            var incentive = opportunity?.Incentives.Single(x => x.Id == measure.IncentiveQualifier.Id);

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "row l-projectsummary-data-content-row");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "col-12");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "l-projectsummary-label-content l-projectsummary-incentive-qualifier-title");
            builder.OpenElement(85, "label");
            builder.AddContent(86, measure.IncentiveQualifier.Description);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The Total Incentive Value row appears only when the matched incentive names a value
            // output. A null incentive makes this check fail.
            if (!string.IsNullOrEmpty(incentive?.IncentiveValueOutputName))
            {
              builder.OpenElement(87, "div");
              builder.AddAttribute(88, "class", "row l-projectsummary-data-content-row");
              builder.AddMarkupContent(89, "<div class=\"col-md-3\"><div class=\"l-projectsummary-label-content\"><label>Total Incentive Value</label></div></div>");
              builder.OpenElement(90, "div");
              builder.AddAttribute(91, "class", "col-md-4");
              // Without an evaluation result the value shows as N/A, and no amount is formatted.
              if (measure?.IncentiveEvaluationResult is null)
              {
                builder.AddMarkupContent(92, "<div>\n  N/A\n</div>");
              }
              else
              {
                try
                {
                  // Formatted with the current culture's currency format. For example, 1250.5
                  // becomes $1,250.50 under en-US. The "0.00" default stays only when there is no
                  // total.
                  var processedTotal = measure?.IncentiveEvaluationResult is not null ? measure.ProcessedTotalIncentiveValue : default(decimal?);
                  var result = measure?.IncentiveEvaluationResult;
                  var newValue = "0.00";
                  if (processedTotal.HasValue)
                  {
                    newValue = processedTotal.Value.ToString("C");
                  }
                  // When the evaluation reported errors, the failure text is shown with the amount
                  // after a dash. Otherwise the amount is shown alone, and the zero and non-zero
                  // branches render the same markup.
                  if (result is not null && result.Errors is not null && result.Errors.Any())
                  {
                    builder.OpenElement(93, "div");
                    builder.AddContent(94, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "incentiveFailedText"));
                    builder.AddContent(95, " - ");
                    builder.AddContent(96, newValue);
                    builder.CloseElement();
                  }
                  else if (processedTotal.HasValue && processedTotal.Value == 0.00m)
                  {
                    builder.OpenElement(97, "div");
                    builder.AddContent(98, newValue);
                    builder.CloseElement();
                  }
                  else
                  {
                    builder.OpenElement(99, "div");
                    builder.AddContent(100, newValue);
                    builder.CloseElement();
                  }
                }
                catch
                {
                }
              }
              builder.CloseElement();
              builder.OpenElement(101, "div");
              builder.AddAttribute(102, "class", "col-md-5");
              if (measure?.IncentiveEvaluationResult is not null)
              {
                // An evaluated measure with no selected output rule gets a fixed notification that
                // the product does not qualify.
                if (string.IsNullOrEmpty(measure.SelectedOutputRule))
                {
                  RenderErrorNotification(builder, 103, "The selected product does not meet rebate qualification criteria.");
                }
                // Keeps constraints on this incentive's value resource type whose output names
                // include this incentive template and value output, plus every unique-equipment
                // constraint. incentive is non-null here, because the enclosing check on its
                // output name fails when it is null.
                var valueConstraints = measure.IncentiveEvaluationResult.Constraints
                  .Where(x => (x.ResourceTypeId == incentive!.IncentiveValueResourceTypeId
                  && x.IncentiveTemplateOutputNames.Any(y => y.IncentiveTemplateId == measure.IncentiveQualifier.Id && y.OutputName == incentive.IncentiveValueOutputName))
                  || x.GetType() == typeof(UniqueEquipmentConstraintDto))
                  .ToList();
                foreach (ConstraintBaseDto valueConstraint in valueConstraints)
                {
                  // Constraint results are matched by Name against the constraint's Description.
                  // Valued results qualify, and unique-equipment constraints match any output
                  // type. Only results whose ConstraintApplied is true produce a notification.
                  var outputConstraint = measure?.ConstraintEvaluationResults.FirstOrDefault(x => x.Name == valueConstraint.Description && (x.OutputType == ConstraintOutputTypeDto.Valued || valueConstraint.GetType() == typeof(UniqueEquipmentConstraintDto)));
                  if (outputConstraint is not null && outputConstraint.ConstraintApplied)
                  {
                    RenderErrorNotification(builder, 104, outputConstraint.Details);
                  }
                }
              }

              // Applied warning results are listed whether or not an evaluation result exists.
              foreach (ConstraintEvaluationResultDto outputConstraint in measure!.ConstraintEvaluationResults.Where(x => x.OutputType == ConstraintOutputTypeDto.Warning))
              {
                if (outputConstraint.ConstraintApplied)
                {
                  RenderErrorNotification(builder, 105, outputConstraint.Details);
                }
              }
              builder.CloseElement();
              builder.CloseElement();
            }

            // The Quantity row is rendered for every measure, including ones without a value
            // output.
            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "row l-projectsummary-data-content-row");
            builder.AddMarkupContent(108, "<div class=\"col-md-3\"><div class=\"l-projectsummary-label-content\"><label>Quantity</label></div></div>");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "col-md-4");
            if (measure?.IncentiveEvaluationResult is null)
            {
              builder.AddMarkupContent(111, "<div>\n  N/A\n</div>");
            }
            else
            {
              builder.OpenElement(112, "div");
              builder.AddContent(113, measure.Quantity);
              builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "col-md-5");
            if (measure?.IncentiveEvaluationResult is not null)
            {
              // incentive is checked for null here, because this row is reached even when the
              // value row above was skipped. Equipment-limit-per-utility constraints are always
              // included.
              var quantityConstraints = measure.IncentiveEvaluationResult.Constraints
                .Where(x => (incentive is not null && x.ResourceTypeId == incentive.IncentiveQuantityResourceTypeId
                && x.IncentiveTemplateOutputNames.Any(y => y.IncentiveTemplateId == measure.IncentiveQualifier.Id))
                || x.GetType() == typeof(EquipmentLimitPerUtilityConstraintDto))
                .ToList();
              foreach (ConstraintBaseDto quantityConstraint in quantityConstraints)
              {
                var outputConstraint = measure?.ConstraintEvaluationResults.FirstOrDefault(x => x.Name == quantityConstraint.Description && (x.OutputType == ConstraintOutputTypeDto.Quantity || quantityConstraint.GetType() == typeof(EquipmentLimitPerUtilityConstraintDto)));
                if (outputConstraint is not null && outputConstraint.ConstraintApplied)
                {
                  RenderErrorNotification(builder, 116, outputConstraint.Details);
                }
              }
            }
            builder.CloseElement();
            builder.CloseElement();

            // The opportunity must be non-null when the measure has outputs, since it is
            // dereferenced to find the matching incentive.
            if (measure!.OpportunityOutputs.Any())
            {
              var matchingIncentive = opportunity!.Incentives.FirstOrDefault(x => x.Id == measure.IncentiveQualifier.Id);
              // Only outputs whose id matches an opportunity output marked VisibleToUsers get a
              // row. Hidden outputs are skipped silently.
              if (measure.OpportunityOutputs.Any(x => opportunity.OpportunityOutputs.Any(y => y.Id == x.OpportunityOutputId && y.VisibleToUsers)))
              {
                var outputs = measure.OpportunityOutputs.Where(x => opportunity.OpportunityOutputs.Any(y => y.Id == x.OpportunityOutputId && y.VisibleToUsers));
                foreach (OpportunityOutputValueDto output in outputs)
                {
                  var application = Channel.Applications.First(x => x.ApplicationId == Submittal.ApplicationId);
                  // An application that overrides the channel's required outputs supplies the
                  // formatting rule. Otherwise the channel's list does. Both are matched on the
                  // output id, and a missing rule means no unit and zero decimals.
                  var rule = application.RequiredOutputsOverrideChannel ? application.RequiredOutputs.FirstOrDefault(x => x.Id == output.OpportunityOutputId) : Channel.RequiredOutputs.FirstOrDefault(x => x.Id == output.OpportunityOutputId);
                  var decimals = rule?.Precision ?? 0;
                  var incentiveOutputRule = matchingIncentive!.AdditionalOutputs.FirstOrDefault(x => x.OpportunityOutputId == output.OpportunityOutputId);

                  builder.OpenElement(117, "div");
                  builder.AddAttribute(118, "class", "row l-projectsummary-data-content-row");
                  builder.OpenElement(119, "div");
                  builder.AddAttribute(120, "class", "col-md-3");
                  builder.OpenElement(121, "div");
                  builder.AddAttribute(122, "class", "l-projectsummary-label-content");
                  builder.OpenElement(123, "label");
                  builder.AddContent(124, output.Name);
                  builder.CloseElement();
                  builder.CloseElement();
                  builder.CloseElement();
                  builder.OpenElement(125, "div");
                  builder.AddAttribute(126, "class", "col-md-4");
                  if (measure?.IncentiveEvaluationResult is null)
                  {
                    builder.AddMarkupContent(127, "<div class=\"k-notification-warning l-notification\">\n  N/A\n</div>");
                  }
                  else
                  {
                    builder.OpenElement(128, "div");
                    builder.AddAttribute(129, "class", "k-notification-success l-notification");
                    // For example, with Precision 2 and value 1234.5, the result is 1,234.50 with
                    // no unit, $1,234.50 with a prefix unit "$", and 1,234.50 kWh with a suffix
                    // unit "kWh". The N format uses the current culture's separators.
                    builder.AddContent(130, rule is null || string.IsNullOrEmpty(rule.UnitOfMeasure)
                      ? output.ProcessedIncentiveValue.ToString($"N{decimals}")
                      : (!rule.IsUnitOfMeasureSuffix
                      ? $"{rule.UnitOfMeasure}{output.ProcessedIncentiveValue.ToString($"N{decimals}")}"
                      : $"{output.ProcessedIncentiveValue.ToString($"N{decimals}")} {rule.UnitOfMeasure}"));
                    builder.CloseElement();
                  }
                  builder.CloseElement();
                  builder.OpenElement(131, "div");
                  builder.AddAttribute(132, "class", "col-md-5");
                  if (measure?.IncentiveEvaluationResult is not null)
                  {
                    // Lists applied constraint results of output type that point at this output's
                    // id, and only when the measure was evaluated.
                    var outputConstraints = measure.ConstraintEvaluationResults.Where(x => x.OutputType == ConstraintOutputTypeDto.Output && x.OpportunityOutputId == output.OpportunityOutputId);
                    foreach (ConstraintEvaluationResultDto outputConstraint in outputConstraints)
                    {
                      if (outputConstraint.ConstraintApplied)
                      {
                        RenderErrorNotification(builder, 133, outputConstraint.Details);
                      }
                    }
                  }
                  builder.CloseElement();
                  builder.CloseElement();
                }
              }
            }
            if (measure!.IncentiveQualifier.Qualifiers is not null)
            {
              if (measure.IncentiveQualifier.Qualifiers.Any(x => x.IsVisible))
              {
                // Ordered by the Index of the opportunity display input whose Name equals the
                // qualifier's FriendlyName. Qualifiers with no match get a null key, which the
                // default comparer sorts before every index.
                foreach (QualifierDto qual in measure.IncentiveQualifier.Qualifiers.Where(x => x.IsVisible).OrderBy(x => opportunity!.DisplayInputs.FirstOrDefault(y => y.Name == x.FriendlyName)?.Index).ToList())
                {
                  RenderQualifierRow(builder, 134, "row l-projectsummary-data-content-row", qual, true);
                }
              }
            }
            if (measure.Qualifiers is not null)
            {
              if (measure.Qualifiers.Any(x => x.IsVisible))
              {
                foreach (QualifierDto qual in measure.Qualifiers.Where(x => x.IsVisible).OrderBy(x => opportunity!.DisplayInputs.FirstOrDefault(y => y.Name == x.FriendlyName)?.Index).ToList())
                {
                  RenderQualifierRow(builder, 135, "row l-projectsummary-data-content-row", qual, true);
                }
              }
            }
            // A pre-equipment status other than Hidden emits a fixed row with empty columns.
            if (measure.IncentiveQualifier.PreEquipmentRequiredStatus != RequiredStatusDto.Hidden)
            {
              builder.AddMarkupContent(136, "<div class=\"row\"><div class=\"col-md-2\"><div class=\"l-projectsummary-label-content\"></div></div>\n<div class=\"col-md-10\"></div></div>");
            }
            // The post-equipment row appears when either a product type or a system type id is
            // set.
            if (!string.IsNullOrEmpty(measure.IncentiveQualifier.ProductType) || !string.IsNullOrEmpty(measure.IncentiveQualifier.SystemTypeId))
            {
              builder.OpenElement(137, "div");
              builder.AddAttribute(138, "class", "row l-projectsummary-data-content-row");
              builder.OpenElement(139, "div");
              builder.AddAttribute(140, "class", "col-md-3 col-sm-6");
              builder.OpenElement(141, "label");
              builder.AddContent(142, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "postEquipmentLabel"));
              builder.CloseElement();
              builder.CloseElement();
              builder.OpenElement(143, "div");
              builder.AddAttribute(144, "class", "col-md-9 col-sm-6");
              builder.OpenElement(145, "label");
              builder.AddContent(146, measure.IncentiveQualifier.PostEquipmentDescription);
              builder.CloseElement();
              builder.CloseElement();
              builder.CloseElement();
            }
            // With three measures, separators follow the first and second measures, and none
            // follows the last.
            if (measureCount < Submittal.Measures.Count)
            {
              builder.AddMarkupContent(147, SectionSeparator);
            }
            measureCount++;
          }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(148, SectionSeparator);

        // The account section depends on the submittal's application having account validation on.
        // First throws if no channel application has that id.
        if (Channel.Applications.First(x => x.ApplicationId == Submittal!.ApplicationId).AccountValidationEnabled)
        {
          builder.OpenElement(149, "div");
          builder.AddAttribute(150, "class", "row l-projectsummary-section");
          builder.AddAttribute(151, "id", "section-account");
          RenderSectionLabel(builder, 152, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "accountLabel"));
          builder.OpenElement(153, "div");
          builder.AddAttribute(154, "class", "col-md-10");
          builder.OpenElement(155, "div");
          builder.AddAttribute(156, "class", "l-projectsummary-data-content");
          builder.OpenElement(157, "div");
          builder.AddAttribute(158, "class", "row l-projectsummary-data-content-row");
          builder.OpenElement(159, "div");
          builder.AddAttribute(160, "class", "col-12");
          builder.OpenElement(161, "label");
          builder.AddContent(162, Submittal!.AccountNumber);
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.OpenElement(163, "div");
          builder.AddAttribute(164, "class", "row l-projectsummary-data-content-row");
          builder.OpenElement(165, "div");
          builder.AddAttribute(166, "class", "col-3");
          builder.OpenElement(167, "div");
          builder.AddAttribute(168, "class", "l-projectsummary-label-content");
          builder.OpenElement(169, "label");
          builder.AddContent(170, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "utilityTypeLabel"));
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.OpenElement(171, "div");
          builder.AddAttribute(172, "class", "col-9");
          builder.OpenElement(173, "label");
          // Utility types are listed comma-separated on one line, for example "Electric, Gas".
          builder.AddContent(174, string.Join(", ", Submittal.UtilityTypes));
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();

          builder.AddMarkupContent(175, SectionSeparator);
        }

        builder.OpenElement(176, "div");
        builder.AddAttribute(177, "class", "row l-projectsummary-section");
        builder.AddAttribute(178, "id", "section-additional-information");
        RenderSectionLabel(builder, 179, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "additionalInformationLabel"));
        builder.OpenElement(180, "div");
        builder.AddAttribute(181, "class", "col-md-10");
        builder.OpenElement(182, "div");
        builder.AddAttribute(183, "class", "l-projectsummary-data-content");
        if (Submittal?.ChannelQualifiers is not null)
        {
          if (Submittal.ChannelQualifiers.Any(x => x.IsVisible))
          {
            var application = Channel.Applications.First(x => x.ApplicationId == Submittal.ApplicationId);

            // Channel inputs sort first (rank 0), then the application's additional inputs (rank
            // 1), then qualifiers matching neither (rank 2). Within a rank they sort by
            // DisplayOrder of the matching input, with the channel input checked first.
            foreach (QualifierDto qualifier in Submittal.ChannelQualifiers
            .Where(x => x.IsVisible)
            .OrderBy(x => Channel.ChannelInputs.FirstOrDefault(y => y.Name == x.Name) == null
            ? (application.AdditionalApplicationInputs.FirstOrDefault(y => y.Name == x.Name) == null ? 2 : 1)
            : 0)
            .ThenBy(x => Channel.ChannelInputs.FirstOrDefault(y => y.Name == x.Name)?.DisplayOrder ?? application.AdditionalApplicationInputs.FirstOrDefault(y => y.Name == x.Name)?.DisplayOrder)
            .ToList())
            {
              RenderQualifierRow(builder, 184, "row l-projectsummary-qualifier-row", qualifier, true);
            }
          }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(185, SectionSeparator);

        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "row l-projectsummary-section");
        builder.AddAttribute(188, "id", "section-submit-status");
        RenderSectionLabel(builder, 189, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "psStatusLabel"));
        builder.OpenElement(190, "div");
        builder.AddAttribute(191, "class", "col-md-10");
        builder.OpenElement(192, "div");
        builder.AddAttribute(193, "class", "l-projectsummary-data-content");
        builder.OpenElement(194, "div");
        builder.AddAttribute(195, "class", "row l-projectsummary-qualifier-row");
        builder.OpenElement(196, "div");
        builder.AddAttribute(197, "class", "col-12");

        decimal submittalValue = 0;
        // Adds up the processed totals of every measure, which requires Measures to be non-null.
        // For example, 100 and 250.5 give 350.5, shown as $350.50 under en-US.
        Submittal!.Measures.ForEach(x => submittalValue += x.ProcessedTotalIncentiveValue);
        var totalIncentiveValue = "--";
        List<string>? submittalErrors = Submittal?.EvaluationResult?.Errors;

        totalIncentiveValue = submittalValue.ToString("C");

        // Each submittal-level evaluation error gets its own error notification, prefixed
        // "SubmittalError: ". The total is still shown after them.
        if (submittalErrors != null && submittalErrors.Count > 0)
        {
          foreach (var error in submittalErrors)
          {
            builder.OpenElement(198, "div");
            builder.AddAttribute(199, "class", "row");
            builder.OpenElement(200, "div");
            builder.AddAttribute(201, "class", "col");
            builder.OpenElement(202, "div");
            builder.AddAttribute(203, "class", "k-notification-error l-notification");
            builder.AddContent(204, "SubmittalError: ");
            builder.AddContent(205, error);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
          }
        }

        builder.OpenElement(206, "div");
        builder.AddAttribute(207, "class", "row");
        builder.OpenElement(208, "div");
        builder.AddAttribute(209, "class", "col");
        if (submittalErrors != null && submittalErrors.Count > 0)
        {
          builder.OpenElement(210, "div");
          builder.AddContent(211, "Total Submittal Value: ");
          builder.AddContent(212, totalIncentiveValue);
          builder.CloseElement();
        }
        else
        {
          builder.OpenElement(213, "div");
          builder.AddContent(214, "Total Submittal Value: ");
          builder.AddContent(215, totalIncentiveValue);
          builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The terms section, checkbox and signature controls appear only when the channel's build
        // style enables terms.
        if (Submittal is not null && Channel.ProjectBuildStyle.ShowTermsAndConditions)
        {
          builder.AddMarkupContent(216, SectionSeparator);
          builder.OpenElement(217, "div");
          builder.AddAttribute(218, "class", "row l-projectsummary-section");
          builder.AddAttribute(219, "id", "section-submit-button");
          RenderSectionLabel(builder, 220, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "psTermsAndConditionsLabel"));
          builder.OpenElement(221, "div");
          builder.AddAttribute(222, "class", "col-md-10");
          builder.OpenElement(223, "div");
          builder.AddAttribute(224, "class", "l-projectsummary-data-content");
          builder.OpenElement(225, "div");
          builder.AddAttribute(226, "class", "row l-projectsummary-qualifier-row");
          builder.OpenElement(227, "div");
          builder.AddAttribute(228, "class", "col-12 form-group");
          builder.OpenElement(229, "div");
          builder.AddAttribute(230, "class", "container p-0");
          builder.OpenElement(231, "div");
          builder.AddAttribute(232, "class", "terms-and-conditions-textarea");
          // The configured terms are emitted as HTML markup rather than text, so tags in them
          // render as formatting.
          builder.AddContent(233, (MarkupString)Channel.ProjectBuildStyle.TermsAndConditions);
          builder.CloseElement();
          builder.OpenElement(234, "div");
          builder.AddAttribute(235, "class", "row mx-0 my-3 mx-sm-3 form-group align-middle flex-nowrap");
          builder.OpenComponent<TelerikCheckBox<bool>>(236);
          builder.AddAttribute(237, "Id", "acceptCheckBox");
          builder.AddAttribute(238, "Class", "terms-and-conditions-checkbox");
          // Bound one way from the submittal's flag, which starts false on each load. Changes go
          // back through AcceptanceChanged.
          builder.AddAttribute(239, "Value", Submittal.TermsAndConditionsAgreement);
          builder.AddAttribute(240, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => AcceptanceChanged(value)));
          builder.CloseComponent();
          builder.AddMarkupContent(241, "<label for=\"acceptCheckBox\" class=\"mx-2 mb-0\"><strong>I have read, and I accept, these terms and conditions</strong></label>");
          builder.CloseElement();
          // The signature controls appear only when the build style enables the pad.
          // NeedToSignTermsAndConditions then also requires a stored signature.
          if (Channel.ProjectBuildStyle.ShowSignaturePad)
          {
            builder.OpenElement(242, "div");
            builder.AddAttribute(243, "class", "row");
            builder.OpenElement(244, "div");
            builder.AddAttribute(245, "class", "align-self-center mx-3 mb-2");
            builder.OpenComponent<TelerikButton>(246);
            builder.AddAttribute(247, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => IsSignaturePadVisible = true));
            builder.AddAttribute(248, "ChildContent", (RenderFragment)(content => content.AddContent(249, "Sign Agreement")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(250, "div");
            builder.AddAttribute(251, "class", "crop-container d-flex mx-3");
            // The saved signature is a data URL, used directly as the embed source. Before one
            // exists, a "Not yet signed." label is shown instead.
            if (!string.IsNullOrEmpty(Submittal.ApplicantSignature))
            {
              builder.OpenElement(252, "embed");
              builder.AddAttribute(253, "src", Submittal.ApplicantSignature);
              builder.AddAttribute(254, "height", "140");
              builder.CloseElement();
            }
            else
            {
              builder.AddMarkupContent(255, "<label class=\"align-self-center\">Not yet signed.</label>");
            }
            builder.CloseElement();
            builder.CloseElement();
          }
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
          builder.CloseElement();
        }

        builder.AddMarkupContent(256, SectionSeparator);

        builder.OpenElement(257, "div");
        builder.AddAttribute(258, "class", "row");
        builder.AddMarkupContent(259, "<div class=\"col-md-2\"><div class=\"l-projectsummary-label-content\">&nbsp;</div></div>");
        builder.OpenElement(260, "div");
        builder.AddAttribute(261, "class", "col-md-10");
        builder.OpenElement(262, "div");
        builder.AddAttribute(263, "class", "l-projectsummary-data-content");
        builder.OpenElement(264, "div");
        builder.AddAttribute(265, "class", "row l-projectsummary-qualifier-row");
        builder.OpenElement(266, "div");
        builder.AddAttribute(267, "class", "col-12 form-group");
        builder.OpenComponent<TelerikButton>(268);
        // Re-evaluated on every render, so an Edit button that was enabled when the page loaded
        // turns off once a submit changes the status so the expression no longer holds.
        builder.AddAttribute(269, "Enabled", SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(Channel.SubmittalEditableQualifyingExpression, Submittal) && !IsProcessing);
        builder.AddAttribute(270, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, EditButtonOnClickHandler));
        builder.AddAttribute(271, "Class", "ml-2 k-button-primary");
        builder.AddAttribute(272, "ChildContent", (RenderFragment)(content => content.AddContent(273, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "psEditButton"))));
        builder.CloseComponent();
        builder.OpenComponent<TelerikButton>(274);
        // Submit additionally needs the terms and any required signature to be complete.
        builder.AddAttribute(275, "Enabled", SubmittalStatusEvaluation.EvaluateSubmittalPropertyExpression(Channel.SubmittalEditableQualifyingExpression, Submittal) && !NeedToSignTermsAndConditions && !IsProcessing);
        builder.AddAttribute(276, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitButtonOnClickHandler));
        builder.AddAttribute(277, "Class", "k-button-primary");
        builder.AddAttribute(278, "ChildContent", (RenderFragment)(content =>
        {
          // The button's content follows IsProcessing, showing either a spinner with
          // "Submitting..." or the channel's submit label.
          if (IsProcessing)
          {
            content.AddMarkupContent(279, "<div class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem; vertical-align: middle;\"></div>");
            content.AddMarkupContent(280, "<span>Submitting...</span>");
          }
          else
          {
            content.OpenElement(281, "span");
            content.AddContent(282, DynamicText.GetReplacementText(Channel.ProjectBuildStyle, "psSubmitButton"));
            content.CloseElement();
          }
        }));
        builder.CloseComponent();
        builder.CloseElement();
        if (!string.IsNullOrEmpty(SubmittingError))
        {
          builder.OpenElement(283, "div");
          builder.AddAttribute(284, "class", "col-12");
          builder.OpenElement(285, "label");
          builder.AddAttribute(286, "style", "color: red;");
          builder.AddContent(287, SubmittingError);
          builder.CloseElement();
          builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(288, "<div class=\"col-sm-1\"></div>");
        builder.CloseElement();
      }
      else if (Submittal != null && SubmitComplete)
      {
        // Completion panel shown to guests after submitting, or on load when the submittal is no
        // longer editable.
        builder.OpenElement(289, "div");
        builder.AddAttribute(290, "class", "row form-group");
        builder.AddMarkupContent(291, "<div class=\"col-sm-2\"></div>");
        builder.OpenElement(292, "div");
        builder.AddAttribute(293, "class", "col-sm-8");
        builder.OpenElement(294, "div");
        builder.AddAttribute(295, "class", "l-projectsummary-container");
        builder.OpenElement(296, "div");
        builder.AddAttribute(297, "class", "row m-0 justify-content-between");
        builder.AddMarkupContent(298, "<strong>Application Submitted</strong>");
        builder.OpenComponent<TelerikButton>(299);
        builder.AddAttribute(300, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Print));
        builder.AddAttribute(301, "ChildContent", (RenderFragment)(content => content.AddContent(302, "Print")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(303, "div");
        builder.AddAttribute(304, "class", "form-group");
        builder.AddMarkupContent(305, "<p><b>Your Application has been Successfully Submitted!</b></p>");
        builder.OpenElement(306, "p");
        builder.AddContent(307, "An e-mail with instructions to view the status of this application has been sent to ");
        builder.OpenElement(308, "b");
        // The guest id is shown as the address the status e-mail was sent to.
        builder.AddContent(309, Submittal.GuestId);
        builder.CloseElement();
        builder.AddContent(310, ".");
        builder.CloseElement();
        builder.OpenElement(311, "p");
        builder.AddContent(312, "The Application reference number is: ");
        builder.OpenElement(313, "b");
        builder.AddContent(314, Submittal.Number);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(315, "div");
        builder.AddAttribute(316, "class", "form-group");
        builder.OpenComponent<TelerikButton>(317);
        builder.AddAttribute(318, "Class", "l-projectsummary-button-spaceright k-button-primary");
        builder.AddAttribute(319, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToProjectBuilder()));
        builder.AddAttribute(320, "ChildContent", (RenderFragment)(content => content.AddContent(321, "Submit Another Application")));
        builder.CloseComponent();
        // The configured custom logout address is used only when the flag is on and the address is
        // not empty. It is URL-encoded into returnUrl. Otherwise returnUrl is the channel's guest
        // login; for channel abc that gives abc/logout?returnUrl=%2Fabc%2Fguestlogin.
        if (Channel!.ProjectBuildStyle.CustomGuestLogoutURLEnabled && !string.IsNullOrEmpty(Channel.ProjectBuildStyle.CustomGuestLogoutURL))
        {
          builder.OpenComponent<TelerikButton>(322);
          builder.AddAttribute(323, "Class", "k-button-primary");
          builder.AddAttribute(324, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"{ChannelID}/logout?returnUrl={WebUtility.UrlEncode(Channel.ProjectBuildStyle.CustomGuestLogoutURL ?? "")}")));
          builder.AddAttribute(325, "ChildContent", (RenderFragment)(content => content.AddContent(326, "Exit")));
          builder.CloseComponent();
        }
        else
        {
          builder.OpenComponent<TelerikButton>(327);
          builder.AddAttribute(328, "Class", "k-button-primary");
          builder.AddAttribute(329, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"{ChannelID}/logout?returnUrl={WebUtility.UrlEncode($"/{ChannelID}/guestlogin")}")));
          builder.AddAttribute(330, "ChildContent", (RenderFragment)(content => content.AddContent(331, "Exit")));
          builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(332, "<div class=\"col-sm-2\"></div>");
        builder.CloseElement();
      }

      // Bound one way to IsSubmitWindowVisible. The empty WindowActions fragment leaves the window
      // without close actions, so the user leaves through its buttons.
      builder.OpenComponent<TelerikWindow>(333);
      builder.AddAttribute(334, "Modal", true);
      builder.AddAttribute(335, "Visible", IsSubmitWindowVisible);
      builder.AddAttribute(336, "Class", "l-projectsummary-modal");
      builder.AddAttribute(337, "WindowTitle", (RenderFragment)(content => content.AddMarkupContent(338, "<strong>Project Submitted</strong>")));
      builder.AddAttribute(339, "WindowContent", (RenderFragment)BuildSubmitWindowContent);
      builder.AddAttribute(340, "WindowActions", (RenderFragment)(content => { }));
      builder.CloseComponent();

      // Two-way visibility, so closing the window from the framework side also clears
      // IsSignaturePadVisible.
      builder.OpenComponent<TelerikWindow>(341);
      builder.AddAttribute(342, "Modal", true);
      builder.AddAttribute(343, "Class", "l-projectsummary-modal");
      builder.AddAttribute(344, "Visible", IsSignaturePadVisible);
      builder.AddAttribute(345, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => IsSignaturePadVisible = value));
      builder.AddAttribute(346, "WindowContent", (RenderFragment)BuildSignatureWindowContent);
      builder.AddAttribute(347, "WindowActions", (RenderFragment)(content => { }));
      builder.CloseComponent();

      // Finished passes a bool, which the parameterless edit handler ignores. Any completion of
      // the dialog navigates to the builder for this submittal.
      builder.OpenComponent<SuccessDialog>(348);
      builder.AddAttribute(349, "IsVisible", IsProjectBuilderRedirectModalVisible);
      builder.AddAttribute(350, "Title", ProjectBuilderRedirectModalTitle);
      builder.AddAttribute(351, "Content", ProjectBuilderRedirectModalContent);
      builder.AddAttribute(352, "Finished", EventCallback.Factory.Create<bool>(this, EditButtonOnClickHandler));
      builder.CloseComponent();
    }

    /// <summary>
    /// Content for the post-submit modal. It is a separate fragment, so its sequence numbers start
    /// again at 0. Both branches offer a project builder button; guests also get Exit to logout,
    /// and other users get a firm dashboard button.
    /// </summary>
    private void BuildSubmitWindowContent(RenderTreeBuilder builder)
    {
      if (IsGuest)
      {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row form-group");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-12");
        builder.AddContent(4, "Your Application has been Successfully Submitted. An e-mail with instructions to view the status of this application has been sent to the address provided. The application reference number is: ");
        builder.OpenElement(5, "b");
        builder.AddContent(6, Submittal!.Number);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row form-group");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "col-12");
        builder.OpenComponent<TelerikButton>(11);
        builder.AddAttribute(12, "Class", "k-button-primary");
        builder.AddAttribute(13, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToProjectBuilder()));
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(content => content.AddContent(15, Channel!.ProjectBuildStyle.StaticStyle.ProjectBuilderNavigationButtonLabel)));
        builder.CloseComponent();
        builder.OpenComponent<TelerikButton>(16);
        builder.AddAttribute(17, "Class", "k-button-primary");
        builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"{ChannelID}/logout")));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, "Exit")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
      }
      else
      {
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "row form-group");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "col-12");
        builder.AddContent(25, DynamicText.GetReplacementText(Channel!.ProjectBuildStyle, "projectSubmittedMessage"));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "row form-group");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "col-12");
        builder.OpenComponent<TelerikButton>(30);
        builder.AddAttribute(31, "Class", "k-button-primary");
        builder.AddAttribute(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToProjectBuilder()));
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(content => content.AddContent(34, Channel.ProjectBuildStyle.StaticStyle.ProjectBuilderNavigationButtonLabel)));
        builder.CloseComponent();
        builder.OpenComponent<TelerikButton>(35);
        builder.AddAttribute(36, "Class", "k-button-primary");
        builder.AddAttribute(37, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigationManager.NavigateTo($"{ChannelID}/FirmDashboard")));
        builder.AddAttribute(38, "ChildContent", (RenderFragment)(content => content.AddContent(39, Channel.ProjectBuildStyle.StaticStyle.FirmDashboardNavigationButtonLabel)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
      }
    }

    /// <summary>
    /// Holds the pad with Cancel and Save. Save goes through SaveSignature, which persists the last
    /// data URL captured by OnSignatureChange.
    /// </summary>
    private void BuildSignatureWindowContent(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "form-group");
      builder.OpenComponent<SignaturePad>(2);
      builder.AddAttribute(3, "OnSignatureChange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSignatureChange));
      builder.AddAttribute(4, "Class", "w-100 mx-auto");
      // Stores the rendered pad instance so OnSignatureChange can ask it for its data URL.
      builder.AddComponentReferenceCapture(5, value => signaturePad = (SignaturePad)value);
      builder.CloseComponent();
      builder.CloseElement();
      builder.OpenElement(6, "div");
      builder.AddAttribute(7, "class", "row col-12");
      builder.OpenComponent<TelerikButton>(8);
      builder.AddAttribute(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs e) => IsSignaturePadVisible = false));
      builder.AddAttribute(10, "Class", "mr-2");
      builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, "Cancel")));
      builder.CloseComponent();
      builder.OpenComponent<TelerikButton>(13);
      builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveSignature));
      builder.AddAttribute(15, "Class", "mr-2");
      builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, "Save")));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Opens a region so the fixed inner sequence numbers 0 to 6 do not collide with the caller's
    /// numbering. Callers pass their own sequence for the region.
    /// </summary>
    private static void RenderSectionLabel(RenderTreeBuilder builder, int sequence, string? text)
    {
      builder.OpenRegion(sequence);
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "col-md-2");
      builder.OpenElement(2, "div");
      builder.AddAttribute(3, "class", "l-projectsummary-label-content");
      builder.OpenElement(4, "b");
      builder.OpenElement(5, "label");
      builder.AddContent(6, text);
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseRegion();
    }

    /// <summary>
    /// Same region technique as RenderSectionLabel. details is rendered as text through AddContent,
    /// so any object shows its string form.
    /// </summary>
    private static void RenderErrorNotification(RenderTreeBuilder builder, int sequence, object? details)
    {
      builder.OpenRegion(sequence);
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "row");
      builder.OpenElement(2, "div");
      builder.AddAttribute(3, "class", "col");
      builder.OpenElement(4, "div");
      builder.AddAttribute(5, "class", "k-notification-error l-notification");
      builder.OpenElement(6, "label");
      builder.AddContent(7, details);
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseRegion();
    }

    /// <summary>
    /// Renders one label and value row. The first matching qualifier type supplies the value, and
    /// an unrecognized type leaves the value column empty. Document qualifiers show their file name
    /// only when showDocument is true; the application qualifier section passes false.
    /// </summary>
    private static void RenderQualifierRow(RenderTreeBuilder builder, int sequence, string rowClass, QualifierDto qualifier, bool showDocument)
    {
      builder.OpenRegion(sequence);
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", rowClass);
      builder.OpenElement(2, "div");
      builder.AddAttribute(3, "class", "col-md-3 col-sm-6");
      builder.OpenElement(4, "label");
      builder.AddContent(5, qualifier.FriendlyName);
      builder.CloseElement();
      builder.CloseElement();
      builder.OpenElement(6, "div");
      builder.AddAttribute(7, "class", "col-md-9 col-sm-6");
      if (qualifier is StringQualifierDto sq)
      {
        builder.OpenElement(8, "label");
        builder.AddContent(9, sq.Value);
        builder.CloseElement();
      }
      else if (qualifier is NumberQualifierDto nq)
      {
        builder.OpenElement(10, "label");
        // Values are rendered through their default string form in the current culture; a boolean,
        // for example, shows as True or False.
        builder.AddContent(11, nq.Value);
        builder.CloseElement();
      }
      else if (qualifier is DateQualifierDto dq)
      {
        builder.OpenElement(12, "label");
        builder.AddContent(13, dq.Value);
        builder.CloseElement();
      }
      else if (qualifier is BooleanQualifierDto bq)
      {
        builder.OpenElement(14, "label");
        builder.AddContent(15, bq.Value);
        builder.CloseElement();
      }
      else if (qualifier is EnumerationQualifierDto eq)
      {
        builder.OpenElement(16, "label");
        builder.AddContent(17, eq.Value);
        builder.CloseElement();
      }
      else if (showDocument && qualifier is DocumentQualifierDto docq)
      {
        builder.OpenElement(18, "label");
        builder.AddContent(19, docq.FileName);
        builder.CloseElement();
      }
      builder.CloseElement();
      builder.CloseElement();
      builder.CloseRegion();
    }
  }
}
