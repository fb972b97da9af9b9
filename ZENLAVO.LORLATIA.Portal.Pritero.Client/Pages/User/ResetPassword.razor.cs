/*
 * Runs a password-reset page for a token taken from the route. On load it logs out, asks the API
 * whether the token is valid and which username it belongs to, then clears FormLoading. On submit
 * it checks that both password fields match, then sends the token, channel id and new password.
 * Success opens a dialog. Failures store a message for the page, and token errors become an
 * expired-link notice.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
   public partial class ResetPassword: ComponentBase
    {
    [Parameter]
    public string ChannelID { get; set; }
    [Parameter]
    public string TokenID { get; set; }
    [CascadingParameter(Name = "Channel")]
    public ChannelStyleDto Channel { get; set; }

    bool IsSubmitting { get; set; } = false;

    bool FormLoading { get; set; } = true;
    bool TokenValid { get; set; } = false;
    bool SubmitSuccess { get; set; } = false;       
    bool IsPasswordResetSuccessDialogVisible { get; set; }
    string PasswordResetErrorMessage { get; set; } = string.Empty;
    string Username { get; set; } = string.Empty;

    FormPasswordReset PasswordResetInfo = new FormPasswordReset();

    [Inject] private IJSRuntime JsInterop { get; set; }
    [Inject] private ApiClientService APIClient { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private IAuthService AuthService { get; set; }

    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
      try
      {
        // Logout sits inside the try, so if it throws, the token lookup is skipped and the catch
        // blocks set the message.
        await AuthService.Logout();

        var response = await APIClient.GetPasswordResetToken(TokenID);

        // The exact type comparison rejects subclasses; when it fails, TokenValid stays false and
        // Username stays empty.
        if (response != null && response.GetType() == typeof(ResetPasswordTokenResponse))
        {
          TokenValid = response.ValidToken;
          Username = response.Username;
        }
      }
      catch (APIResponseException ex)
      {
        // Substring matching means either phrase anywhere in Description yields the expired-link
        // text.
        if (ex.Description.Contains("Token Invalid.") || ex.Description.Contains("Token Unavailable."))
        {
          PasswordResetErrorMessage = "The password reset link has expired. Please request a new password reset to proceed.";
        }
        else
        {
          PasswordResetErrorMessage = ex.Message;
        }
      }
      catch (Exception ex)
      {
        PasswordResetErrorMessage = ex.Message;
      }

      // Runs after success or any caught error, so the form leaves its loading state either way.
      FormLoading = false;
    }

    private async void HandleValidSubmit()
    {

      // Returning before IsSubmitting is set means a mismatch never shows the submitting state.
      if (PasswordResetInfo.NewPassword != PasswordResetInfo.ConfirmNewPassword)
      {
        PasswordResetErrorMessage = "Error occurred. Password and password confirmation do not match.";
        return;
      }

      IsSubmitting = true;
      try
      {
        var request = new ResetPasswordRequest
        {
          ChannelId = Channel.Id,
          TokenId = TokenID,
          Password = PasswordResetInfo.ConfirmNewPassword
        };

        var response = await APIClient.ResetPassword(request);

        // A false result means the call completed without the API reporting success.
        if (response)
          IsPasswordResetSuccessDialogVisible = true;
        else
          PasswordResetErrorMessage = "Error occurred. Password not reset.";

      }
      catch (APIResponseException ex)
      {
        if (ex.Description.Contains("Token not found"))
        {
          PasswordResetErrorMessage =
            "The password reset link has expired. Please request a new password reset to proceed.";
        }
        else
        {
          PasswordResetErrorMessage = ex.Message;
        }
      }
      catch
      {
        PasswordResetErrorMessage = "An error occurred while resetting password.";
      }

      IsSubmitting = false;
      // The method returns void, so the component cannot await it, and the re-render after the
      // await is requested explicitly.
      StateHasChanged();
    }

    private void HandleInvalidSubmit()
    {
      PasswordResetErrorMessage = "Please ensure passwords match and meet the length and complexity requirements before submitting.";
      IsSubmitting = false;
    }

    private void GoToLogin()
    {
      // This only flags success and re-renders; no navigation happens here.
      SubmitSuccess = true;
      StateHasChanged();
    }
  }
}
