/*
 * Runs the page where a user creates an account from an emailed-style action token and a channel
 * ID taken from route parameters. On load it logs out, asks the API for the token, and on success
 * prefills the username and firm into the form model. A valid form submit copies the form fields
 * into a contact record and sends it with the password, channel ID and the saved token in one
 * create request. The result either shows the success dialog or sets UserCreationError, and
 * GoToLogin sends the user to the channel's login path.
 */
using Microsoft.AspNetCore.Components;
using System;
using System.Threading.Tasks;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using Microsoft.AspNetCore.Components.Authorization;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  public partial class CreateUser : ComponentBase
  {
    /// <summary>
    /// Used both in the create request and as the first segment of the login path.
    /// </summary>
    [Parameter] public string ChannelID { get; set; } = null!;
    [Parameter] public string TokenID { get; set; } = null!;
    [Inject] private IJSRuntime JsInterop { get; set; } = null!;
    [Inject] private ApiClientService APIClient { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;
    [Inject] private IAuthService AuthService { get; set; } = null!;
    private bool FormLoading {get; set;} = true;
    /// <summary>
    /// Form model bound to the inputs; its fields may stay null until the user types.
    /// </summary>
    private UserContactInfoViewModel FormContactInfo = new(new ContactInformationDto());
    private string NewUserName { get; set; } = string.Empty;
    private bool IsSubmitting { get; set; }
    private bool TokenValid { get; set; }
    private string UserCreationError { get; set; } = string.Empty;
    private bool IsUserCreationSuccessDialogVisible { get; set; }
    private bool SubmitSuccess { get; set; }
    private NewUserRequest CreateRequest { get; set; } = null!;
    private UserActionTokenDto UAToken { get; set; } = null!;
    private ContactInformationDto NewUserContactInfo { get; set; } = null!;
    protected override async Task OnInitializedAsync()
    {
      try
      {
        // Runs before the token lookup, so if logout throws, the token is never checked and the
        // catch sets the error text.
        await AuthService.Logout();

        //Validate the token. Backend will not accept if invalid
        GetTokenResponse getTokenResponse = await APIClient.GetToken(TokenID);

        // Only an object whose runtime type is exactly GetTokenResponse counts; an instance of a
        // derived type leaves TokenValid false.
        if (getTokenResponse is not null && getTokenResponse.GetType() == typeof(GetTokenResponse))
        {
          TokenValid = true;
          //Keep the token object in scope for later submission
          UAToken = getTokenResponse.Token;

          //Prefill the username given from backend
          FormContactInfo.Username = UAToken.Username;

          //Prefill the firm(agency) given from backend
          FormContactInfo.Firm = getTokenResponse.FirmName;
        }        
      }
      catch (APIResponseException bre)
      {        
        // Either of these two backend descriptions becomes one fixed message; any other API
        // failure shows the exception's own message.
        if (bre.Description.Contains("Token Invalid.") || bre.Description.Contains("Token Unavailable."))
        {
          UserCreationError = "Invalid Token to Create User";
        }
        else
        {
          UserCreationError = bre.Message;
        }
      }
      catch (Exception e)
      {
        UserCreationError = e.Message;
      }

      // Reached on success and on every caught error, so the loading state always ends.
      FormLoading = false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
      // Runs after every render, not only the first, since firstRender is not checked.
      await JsInterop.InvokeVoidAsync("CreateUserAriaAttributes");
    }

    private async void HandleValidSubmit()
    {
      IsSubmitting = true;      

      // Null form fields become empty strings, so the request never carries null contact values.
      NewUserContactInfo = new()
      {
        Name = FormContactInfo.Name ?? string.Empty,
        Title = FormContactInfo.Title ?? string.Empty,
        Address = FormContactInfo.Address ?? string.Empty,
        City = FormContactInfo.City ?? string.Empty,
        State = FormContactInfo.State ?? string.Empty,
        Zip = FormContactInfo.Zip ?? string.Empty,
        PhoneNumber = FormContactInfo.PhoneNumber ?? string.Empty,
        EmailAddress = FormContactInfo.EmailAddress ?? string.Empty
      };

      try
      {
        var response = await APIClient.CreatePortalUser(new NewUserRequest()
        {
          Password = FormContactInfo.Password ?? string.Empty,
          ChannelId = ChannelID,
          UserActionToken = UAToken,
          ContactInformation = NewUserContactInfo
        });

        // The API call returns a bool; false means the backend refused without throwing.
        if (response)
        {
          IsUserCreationSuccessDialogVisible = true;
        }        
        else
        {
          UserCreationError = "Error occurred. User not created.";
        }         
      }
      catch
      {
        UserCreationError = "An error occurred while creating user.";
      }

      IsSubmitting = false;
      // The caller does not await this async void handler, so the page is re-rendered here to show
      // the dialog or error.
      StateHasChanged();
    }

    private void HandleInvalidSubmit()
    {
      // Uses the same text as a refused create request.
      UserCreationError = "Error occurred. User not created.";
    }

    private void GoToLogin()
    {
      SubmitSuccess = true;
      // The path has no leading slash, so a ChannelID of "abc" gives "abc/Login", resolved against
      // the app's base URI.
      NavigationManager.NavigateTo($"{ChannelID}/Login");
    }
  }
}
