/*
 * Blazor page that lets an anonymous visitor request a new firm account for the channel given by
 * the cascading Channel parameter. OnInitialized reads the channel's firm registration
 * configuration and either stores a disabled message or builds the form view model, with one empty
 * attribute entry per configured attribute, and fills the state list. BuildRenderTree draws a
 * Telerik form with fixed contact and company fields plus one typed input per attribute.
 * OnFirmRegistrationUpdateHandler recomputes completeness and per-attribute error messages as
 * fields change. OnSubmitHandler turns each attribute input into a string value, posts the request
 * through the API client and replaces the form with a result message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.User
{
  /// <summary>
  /// Reachable without sign-in and rendered inside ChannelLayout, which is expected to supply the
  /// cascading "Channel" value this page depends on.
  /// </summary>
  [AllowAnonymous]
  [Layout(typeof(ChannelLayout))]
  [Route("/{ChannelID}/FirmRegistration")]
  public class FirmRegistration : ComponentBase
  {
    [Inject]
    private ApiClientService APIClient { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    public FirmRegistrationRequestDto FirmRequest { get; set; } = new FirmRegistrationRequestDto();
    /// <summary>
    /// Shown in place of the form in two cases: when registration is disabled, and after a submit
    /// attempt has hidden the form.
    /// </summary>
    public string FormSubmissionMessage { get; set; } = string.Empty;

    [Parameter]
    public string ChannelId { get; set; }

    /// <summary>
    /// Drives the whole page: when it or its FirmRegistrationConfiguration is null, or registration
    /// is not enabled, only FormSubmissionMessage is rendered.
    /// </summary>
    [CascadingParameter(Name = "Channel")]
    public ChannelStyleDto? Channel { get; set; }

    /// <summary>
    /// Stays null when registration is disabled; BuildRenderTree reads it only on the enabled
    /// branch, so that branch never dereferences a null model.
    /// </summary>
    public FirmRegistrationRequestViewModel FirmRequestViewModel { get; set; }
    public bool IsLoading { get; set; }
    /// <summary>
    /// Starts false and is recomputed only when the form reports an update whose model is the whole
    /// view model; it is one of the three conditions that enable the submit button.
    /// </summary>
    public bool IsFormComplete { get; set; }
    /// <summary>
    /// True only while OnSubmitHandler awaits the API call; it disables the submit button and
    /// switches its caption to a spinner.
    /// </summary>
    public bool IsSubmitting { get; set; }
    /// <summary>
    /// Set true at the end of both OnInitialized branches and false after a submit attempt, which
    /// swaps the form for the result message.
    /// </summary>
    public bool IsFormVisible { get; set; }

    public bool FormSubmitResult { get; set; }

    /// <summary>
    /// Maps two-letter codes to display names for the Company State drop-down; the code (the key)
    /// is what gets stored in CompanyState.
    /// </summary>
    private Dictionary<string, string> Regions { get; set; } = new Dictionary<string, string>();

    /// <summary>
    /// Runs once per component instance, which matters because BuildRegionList uses Dictionary.Add
    /// and would throw on a second call that added the same keys.
    /// </summary>
    protected override void OnInitialized()
    {
      // Keeps the spinner branch of BuildRenderTree active until one of the two paths below
      // finishes.
      IsLoading = true;

      // Both a missing configuration and a configuration with RegistrationEnabled false lead to
      // the same message, and no view model is built.
      if (Channel?.FirmRegistrationConfiguration is null || !Channel.FirmRegistrationConfiguration.RegistrationEnabled)
      {
        FormSubmissionMessage = "Firm self-service registration is currently disabled. To request the setup of a new firm account check with your program administrator.";
        IsFormVisible = true;
        IsLoading = false;
        return;
      }

      // The request's ChannelId comes from the cascading Channel's Id, not from the route's
      // ChannelId parameter.
      FirmRequestViewModel = new FirmRegistrationRequestViewModel(new FirmRegistrationRequestDto { ChannelId = Channel.Id });

      var attributeVMs = new List<FirmAttributeViewModel>();

      // Produces one view model per configured attribute, in configuration order, with Value null,
      // so every attribute input starts empty and required ones block submission until filled.
      Channel.FirmRegistrationConfiguration.Attributes.ForEach(att => attributeVMs.Add(new FirmAttributeViewModel(new FirmAttributeValueDto()
      {
        Name = att.Name,
        Description = att.Description,
        DataType = att.DataType,
        Optional = att.Optional,
        Value = null
      })));

      // The render loop and submit mapping both iterate this list, so its order is the order in
      // which attribute inputs appear and in which values are sent.
      FirmRequestViewModel.FirmAttributeVMs = attributeVMs;

      // Must run before the form is shown, since the drop-down binds to Regions on every render.
      BuildRegionList();

      IsFormVisible = true;
      IsLoading = false;
    }

    /// <summary>
    /// Reached from the submit button, which is enabled only when IsFormComplete is true, every
    /// required attribute has a non-empty value and no submit is in progress.
    /// </summary>
    private async Task OnSubmitHandler()
    {
      // Blazor re-renders after this handler's first await, so the button shows the spinner and is
      // disabled while the request is in flight, which blocks a second click.
      IsSubmitting = true;

      // The request DTO held by the view model; the fixed fields bound in the form are read from
      // it, and only the attribute values are assigned here.
      FirmRegistrationRequestDto firmRegistrationRequest = FirmRequestViewModel._model;
      List<FirmAttributeValueDto> firmAttributes = new List<FirmAttributeValueDto>();

      // Each attribute is converted to a name, type, description and string value; an attribute
      // whose qualifier is none of the three handled types is still added, with Value left unset.
      FirmRequestViewModel.FirmAttributeVMs.ForEach(att =>
      {
        FirmAttributeValueDto firmAtt = new FirmAttributeValueDto
        {
          Name = att.Name,
          DataType = att.DataType,
          Description = att.Description
        };
        // Optional strings left null or empty are sent as an empty string; otherwise the typed
        // text is sent unchanged.
        if (att.Qualifier is StringQualifierDto stringQualifier)
        {
          if (att.Optional && String.IsNullOrEmpty(stringQualifier.Value))
          {
            firmAtt.Value = string.Empty;
          }
          else
          {
            firmAtt.Value = stringQualifier.Value;
          }
        }
        else if (att.Qualifier is NumberQualifierDto numberQualifier)
        {
          // An optional number left empty is sent as "0"; otherwise the decimal is formatted with
          // ToString, for example 12.5 becomes "12.5" under a culture using a period separator.
          if (att.Optional && (att.Qualifier.GetValueObject() == null || String.IsNullOrEmpty(att.Qualifier.GetValueObject().ToString())))
          {
            firmAtt.Value = "0";
          }
          else
          {
            // Relies on the submit gate: a required number has a non-null value whenever the
            // button can be clicked.
            firmAtt.Value = numberQualifier.Value.Value.ToString();
          }
        }
        else if (att.Qualifier is DateQualifierDto dateQualifier)
        {
          // An optional date left empty is sent as the current UTC date; any date is formatted
          // month/day/four-digit year with slashes, matching the picker's display format.
          if (att.Optional && (att.Qualifier.GetValueObject() == null || String.IsNullOrEmpty(att.Qualifier.GetValueObject().ToString())))
          {
            firmAtt.Value = DateTime.UtcNow.ToString("MM/dd/yyyy");
          }
          else
          {
            firmAtt.Value = dateQualifier.Value.Value.ToString("MM/dd/yyyy");
          }
        }

        firmAttributes.Add(firmAtt);
      });

      // Replaces any earlier attribute list on the DTO with the freshly built one.
      firmRegistrationRequest.FirmAttributeValues = firmAttributes;

      // Success and failure both end with the form hidden; the result text depends on the boolean
      // returned, and any exception is reported the same way as a false result.
      try
      {
        FormSubmitResult = await APIClient.RequestFirmRegistration(firmRegistrationRequest);
        FormSubmissionMessage = FormSubmitResult ? "Your request has been submitted!" : "There was an issue processing your request";
      }
      catch
      {
        FormSubmitResult = false;
        FormSubmissionMessage = "There was an issue processing your request";
      }

      IsFormVisible = false;
      IsSubmitting = false;
    }

    /// <summary>
    /// Handles the form's OnUpdate event, which either carries the whole view model or, in the
    /// branch below, an attribute qualifier.
    /// </summary>
    private void OnFirmRegistrationUpdateHandler(FormUpdateEventArgs args)
    {
      var model = args.Model as FirmRegistrationRequestViewModel;

      if (model is not null)
      {
        // No service provider is given, so only attribute-based rules on the view model's
        // properties take part in this check.
        var validationContext = new System.ComponentModel.DataAnnotations.ValidationContext(model, serviceProvider: null, items: null);
        var validationResults = new List<System.ComponentModel.DataAnnotations.ValidationResult>();

        // validateAllProperties true checks every data-annotation rule, not only Required; the
        // result decides whether the submit button can be enabled.
        IsFormComplete = System.ComponentModel.DataAnnotations.Validator.TryValidateObject(model, validationContext, validationResults, validateAllProperties: true);
      }
      else
      {
        // Each case looks up the attribute view model by the qualifier's Name and, when its value
        // is null or empty and it is required, sets an error message built from its description,
        // for example a description "Tax ID" yields "Tax ID is required".
        switch (args.Model)
        {
          case StringQualifierDto stringQualifier:
            // FirstOrDefault takes the first match, so if two attributes share a name only the
            // first receives the error; no match leaves everything unchanged.
            var stringAttribute = FirmRequestViewModel.FirmAttributeVMs.FirstOrDefault(x => x.Name == stringQualifier.Name);
            if (stringAttribute is not null)
            {
              // This handler only sets errors; clearing them happens in BuildRenderTree once the
              // value becomes non-empty.
              if (stringAttribute.Qualifier.GetValueObject() is null || String.IsNullOrEmpty(stringAttribute.Qualifier.GetValueObject().ToString()))
              {
                if (!stringAttribute.Optional)
                {
                  stringAttribute.ErrorMessage = stringAttribute.Description + " is required";
                }
              }
            }
            break;

          case NumberQualifierDto numQualifier:
            var numberAttribute = FirmRequestViewModel.FirmAttributeVMs.FirstOrDefault(x => x.Name == numQualifier.Name);
            if (numberAttribute is not null)
            {
              if (numberAttribute.Qualifier.GetValueObject() is null || String.IsNullOrEmpty(numberAttribute.Qualifier.GetValueObject().ToString()))
              {
                if (!numberAttribute.Optional)
                {
                  numberAttribute.ErrorMessage = numberAttribute.Description + " is required";
                }
              }
            }
            break;

          case DateQualifierDto dateQualifier:
            var dateAttribute = FirmRequestViewModel.FirmAttributeVMs.FirstOrDefault(x => x.Name == dateQualifier.Name);
            if (dateAttribute is not null)
            {
              if (dateAttribute.Qualifier.GetValueObject() is null || String.IsNullOrEmpty(dateAttribute.Qualifier.GetValueObject().ToString()))
              {
                if (!dateAttribute.Optional)
                {
                  dateAttribute.ErrorMessage = dateAttribute.Description + " is required";
                }
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Fills Regions in the order shown, which is also the order the drop-down lists them; Add
    /// throws if a key already exists, so this runs once per instance.
    /// </summary>
    private void BuildRegionList()
    {
      Regions.Add("AL", "Alabama");
      Regions.Add("AK", "Alaska");
      Regions.Add("AZ", "Arizona");
      Regions.Add("AR", "Arkansas");
      Regions.Add("CA", "California");
      Regions.Add("CO", "Colorado");
      Regions.Add("CT", "Connecticut");
      Regions.Add("DE", "Delaware");
      Regions.Add("DC", "District of Columbia");
      Regions.Add("FL", "Florida");
      Regions.Add("GA", "Georgia");
      Regions.Add("HI", "Hawaii");
      Regions.Add("ID", "Idaho");
      Regions.Add("IL", "Illinois");
      Regions.Add("IN", "Indiana");
      Regions.Add("IA", "Iowa");
      Regions.Add("KS", "Kansas");
      Regions.Add("KY", "Kentucky");
      Regions.Add("LA", "Louisiana");
      Regions.Add("ME", "Maine");
      Regions.Add("MD", "Maryland");
      Regions.Add("MA", "Massachusetts");
      Regions.Add("MI", "Michigan");
      Regions.Add("MN", "Minnesota");
      Regions.Add("MS", "Mississippi");
      Regions.Add("MO", "Missouri");
      Regions.Add("MT", "Montana");
      Regions.Add("NE", "Nebraska");
      Regions.Add("NV", "Nevada");
      Regions.Add("NH", "New Hampshire");
      Regions.Add("NJ", "New Jersey");
      Regions.Add("NM", "New Mexico");
      Regions.Add("NY", "New York");
      Regions.Add("NC", "North Carolina");
      Regions.Add("ND", "North Dakota");
      Regions.Add("OH", "Ohio");
      Regions.Add("OK", "Oklahoma");
      Regions.Add("OR", "Oregon");
      Regions.Add("PA", "Pennsylvania");
      Regions.Add("RI", "Rhode Island");
      Regions.Add("SC", "South Carolina");
      Regions.Add("SD", "South Dakota");
      Regions.Add("TN", "Tennessee");
      Regions.Add("TX", "Texas");
      Regions.Add("UT", "Utah");
      Regions.Add("VT", "Vermont");
      Regions.Add("VA", "Virginia");
      Regions.Add("WA", "Washington");
      Regions.Add("WV", "West Virginia");
      Regions.Add("WI", "Wisconsin");
      Regions.Add("WY", "Wyoming");
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders; keep
    /// each one unique and unchanged when editing a branch.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "container col-xl-4 col-lg-6 col-md-7 col-sm-8");
      // Three top-level states: a loading spinner, the disabled message, or the enabled page,
      // which shows either the form or the post-submit message.
      if (!IsLoading)
      {
        if (Channel?.FirmRegistrationConfiguration is not null && Channel.FirmRegistrationConfiguration.RegistrationEnabled)
        {
          builder.OpenElement(2, "h1");
          // Falls back to "Firm Registration" when the configured title is null or empty.
          builder.AddContent(3, !string.IsNullOrEmpty(Channel.FirmRegistrationConfiguration.Title) ? Channel.FirmRegistrationConfiguration.Title : "Firm Registration");
          builder.CloseElement();
          builder.AddMarkupContent(4, "\r\n      <hr>");
          if (IsFormVisible)
          {
            // Cast to MarkupString so the configured content is inserted as raw HTML rather than
            // escaped text.
            builder.AddContent(5, (MarkupString)Channel.FirmRegistrationConfiguration.CustomContent);
            builder.OpenComponent<TelerikForm>(6);
            builder.AddAttribute(7, "Model", (object)FirmRequestViewModel);
            // Every field change raises OnFirmRegistrationUpdateHandler, which keeps
            // IsFormComplete and attribute error messages current.
            builder.AddAttribute(8, "OnUpdate", EventCallback.Factory.Create<FormUpdateEventArgs>(this, OnFirmRegistrationUpdateHandler));
            // DataAnnotationsValidator makes the view model's annotation rules drive the
            // TelerikValidationMessage components under the fixed fields.
            builder.AddAttribute(9, "FormValidation", (RenderFragment)(validationBuilder =>
            {
              validationBuilder.OpenComponent<DataAnnotationsValidator>(10);
              validationBuilder.CloseComponent();
            }));
            // Each fixed field is a FormItem whose Field names a view model property and whose
            // Template binds an input through Value, ValueChanged and ValueExpression, the last
            // one letting validation locate the property.
            builder.AddAttribute(11, "FormItems", (RenderFragment)(itemsBuilder =>
            {
              itemsBuilder.OpenComponent<FormItem>(12);
              itemsBuilder.AddAttribute(13, "Field", "EmailAddress");
              itemsBuilder.AddAttribute(14, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(15, "<label for=\"email\">Email<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(16);
                templateBuilder.AddAttribute(17, "Id", "email");
                templateBuilder.AddAttribute(18, "Value", FirmRequestViewModel.EmailAddress);
                templateBuilder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.EmailAddress = value));
                templateBuilder.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.EmailAddress));
                templateBuilder.CloseComponent();
                templateBuilder.AddMarkupContent(21, "\r\n                ");
                templateBuilder.OpenComponent<TelerikValidationMessage<string>>(22);
                templateBuilder.AddAttribute(23, "For", (Expression<Func<string>>)(() => FirmRequestViewModel.EmailAddress));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(24, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(25);
              itemsBuilder.AddAttribute(26, "Field", "FirstName");
              itemsBuilder.AddAttribute(27, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(28, "<label for=\"firstname\">First Name<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(29);
                templateBuilder.AddAttribute(30, "Id", "firstname");
                templateBuilder.AddAttribute(31, "Value", FirmRequestViewModel.FirstName);
                templateBuilder.AddAttribute(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.FirstName = value));
                templateBuilder.AddAttribute(33, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.FirstName));
                templateBuilder.CloseComponent();
                templateBuilder.AddMarkupContent(34, "\r\n                ");
                templateBuilder.OpenComponent<TelerikValidationMessage<string>>(35);
                templateBuilder.AddAttribute(36, "For", (Expression<Func<string>>)(() => FirmRequestViewModel.FirstName));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(37, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(38);
              itemsBuilder.AddAttribute(39, "Field", "LastName");
              itemsBuilder.AddAttribute(40, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(41, "<label for=\"lastname\">Last Name<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(42);
                templateBuilder.AddAttribute(43, "Id", "lastname");
                templateBuilder.AddAttribute(44, "Value", FirmRequestViewModel.LastName);
                templateBuilder.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.LastName = value));
                templateBuilder.AddAttribute(46, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.LastName));
                templateBuilder.CloseComponent();
                templateBuilder.AddMarkupContent(47, "\r\n                ");
                templateBuilder.OpenComponent<TelerikValidationMessage<string>>(48);
                templateBuilder.AddAttribute(49, "For", (Expression<Func<string>>)(() => FirmRequestViewModel.LastName));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(50, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(51);
              itemsBuilder.AddAttribute(52, "Field", "PhoneNumber");
              itemsBuilder.AddAttribute(53, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(54, "<label for=\"phonenumber\">Phone Number<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikMaskedTextBox>(55);
                // The mask accepts only digits in a three-three-four layout with dashes; what gets
                // stored in PhoneNumber follows the Telerik component's handling of masks.
                templateBuilder.AddAttribute(56, "Mask", "000-000-0000");
                templateBuilder.AddAttribute(57, "Value", FirmRequestViewModel.PhoneNumber);
                templateBuilder.AddAttribute(58, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.PhoneNumber = value));
                templateBuilder.AddAttribute(59, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.PhoneNumber));
                templateBuilder.CloseComponent();
                templateBuilder.AddMarkupContent(60, "\r\n                ");
                templateBuilder.OpenComponent<TelerikValidationMessage<string>>(61);
                templateBuilder.AddAttribute(62, "For", (Expression<Func<string>>)(() => FirmRequestViewModel.PhoneNumber));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(63, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(64);
              itemsBuilder.AddAttribute(65, "Field", "RequestedCompanyName");
              itemsBuilder.AddAttribute(66, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(67, "<label for=\"companyname\">Company Name<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(68);
                templateBuilder.AddAttribute(69, "Id", "companyname");
                templateBuilder.AddAttribute(70, "Value", FirmRequestViewModel.RequestedCompanyName);
                templateBuilder.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.RequestedCompanyName = value));
                templateBuilder.AddAttribute(72, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.RequestedCompanyName));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(73, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(74);
              itemsBuilder.AddAttribute(75, "Field", "CompanyAddress");
              itemsBuilder.AddAttribute(76, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(77, "<label for=\"companyaddress\">Company Address<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(78);
                templateBuilder.AddAttribute(79, "Id", "companyaddress");
                templateBuilder.AddAttribute(80, "Value", FirmRequestViewModel.CompanyAddress);
                templateBuilder.AddAttribute(81, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.CompanyAddress = value));
                templateBuilder.AddAttribute(82, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.CompanyAddress));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(83, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(84);
              itemsBuilder.AddAttribute(85, "Field", "CompanyCity");
              itemsBuilder.AddAttribute(86, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(87, "<label for=\"companycity\">Company City<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(88);
                templateBuilder.AddAttribute(89, "Id", "companycity");
                templateBuilder.AddAttribute(90, "Value", FirmRequestViewModel.CompanyCity);
                templateBuilder.AddAttribute(91, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.CompanyCity = value));
                templateBuilder.AddAttribute(92, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.CompanyCity));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(93, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(94);
              itemsBuilder.AddAttribute(95, "Field", "CompanyState");
              itemsBuilder.AddAttribute(96, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(97, "<label for=\"companystate\">Company State<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                // Items are the Regions pairs: the full name is displayed through TextField and
                // the two-letter key is stored through ValueField.
                templateBuilder.OpenComponent<TelerikDropDownList<KeyValuePair<string, string>, string>>(98);
                templateBuilder.AddAttribute(99, "Id", "companystate");
                templateBuilder.AddAttribute(100, "Data", Regions);
                templateBuilder.AddAttribute(101, "TextField", "Value");
                templateBuilder.AddAttribute(102, "ValueField", "Key");
                templateBuilder.AddAttribute(103, "Value", FirmRequestViewModel.CompanyState);
                templateBuilder.AddAttribute(104, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.CompanyState = value));
                templateBuilder.AddAttribute(105, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.CompanyState));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();
              itemsBuilder.AddMarkupContent(106, "\r\n            ");

              itemsBuilder.OpenComponent<FormItem>(107);
              itemsBuilder.AddAttribute(108, "Field", "CompanyZipcode");
              itemsBuilder.AddAttribute(109, "Template", (RenderFragment)(templateBuilder =>
              {
                templateBuilder.AddMarkupContent(110, "<label for=\"companyzip\">Company Zipcode<label style=\"color: #B30000;\">&nbsp;*</label></label>\r\n                ");
                templateBuilder.OpenComponent<TelerikTextBox>(111);
                templateBuilder.AddAttribute(112, "Id", "companyzip");
                templateBuilder.AddAttribute(113, "Value", FirmRequestViewModel.CompanyZipcode);
                templateBuilder.AddAttribute(114, "ValueChanged", EventCallback.Factory.Create<string>(this, value => FirmRequestViewModel.CompanyZipcode = value));
                templateBuilder.AddAttribute(115, "ValueExpression", (Expression<Func<string>>)(() => FirmRequestViewModel.CompanyZipcode));
                templateBuilder.CloseComponent();
                templateBuilder.AddMarkupContent(116, "\r\n                ");
                templateBuilder.OpenComponent<TelerikValidationMessage<string>>(117);
                templateBuilder.AddAttribute(118, "For", (Expression<Func<string>>)(() => FirmRequestViewModel.CompanyZipcode));
                templateBuilder.CloseComponent();
              }));
              itemsBuilder.CloseComponent();

              // Attribute inputs follow the fixed fields; the list is empty when the configuration
              // defines no attributes, and then nothing is added here.
              if (FirmRequestViewModel.FirmAttributeVMs != null && FirmRequestViewModel.FirmAttributeVMs.Any())
              {
                foreach (var attribute in FirmRequestViewModel.FirmAttributeVMs)
                {
                  // The same sequence numbers are reused on every loop pass, which Blazor allows
                  // for repeated content; the frames are matched by position because no key is
                  // set.
                  itemsBuilder.OpenComponent<FormItem>(119);
                  itemsBuilder.AddAttribute(120, "Template", (RenderFragment)(templateBuilder =>
                  {
                    templateBuilder.OpenElement(121, "label");
                    // The lower-cased name serves as the label target and as the Id of text and
                    // numeric inputs; the date picker gets no Id here.
                    templateBuilder.AddAttribute(122, "for", attribute.Name.ToLower());
                    templateBuilder.AddContent(123, !string.IsNullOrEmpty(attribute.Description) ? attribute.Description : attribute.Name);
                    // The asterisk is appended for every attribute, whatever its Optional value.
                    templateBuilder.AddMarkupContent(124, "<label style=\"color: #B30000;\">&nbsp;*</label>");
                    templateBuilder.CloseElement();

                    // Worked out before the error check below, so an error cleared later in this
                    // same pass still styles the field on this render and the style goes away on
                    // the next one.
                    var inputClass = !string.IsNullOrEmpty(attribute.ErrorMessage) ? "alert-style" : "";

                    // The cast chosen here assumes the qualifier type matches DataType: String
                    // pairs with StringQualifierDto, Number with NumberQualifierDto, Date with
                    // DateQualifierDto.
                    if (attribute.DataType == FirmAttributeDataTypeDto.String)
                    {
                      var stringQualifier = (StringQualifierDto)attribute.Qualifier;
                      templateBuilder.OpenComponent<TelerikTextBox>(125);
                      templateBuilder.AddAttribute(126, "Class", inputClass);
                      templateBuilder.AddAttribute(127, "Id", attribute.Name.ToLower());
                      templateBuilder.AddAttribute(128, "Value", stringQualifier.Value);
                      // The setter casts the qualifier again each time instead of capturing
                      // stringQualifier, so it writes to whatever qualifier the attribute holds
                      // when the event fires.
                      templateBuilder.AddAttribute(129, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ((StringQualifierDto)attribute.Qualifier).Value = value));
                      templateBuilder.AddAttribute(130, "ValueExpression", (Expression<Func<string>>)(() => ((StringQualifierDto)attribute.Qualifier).Value));
                      templateBuilder.CloseComponent();
                    }
                    else if (attribute.DataType == FirmAttributeDataTypeDto.Number)
                    {
                      var numberQualifier = (NumberQualifierDto)attribute.Qualifier;
                      // Binds a nullable decimal so an empty box stays null, which the submit gate
                      // and the update handler treat as missing.
                      templateBuilder.OpenComponent<TelerikNumericTextBox<decimal?>>(131);
                      templateBuilder.AddAttribute(132, "Class", inputClass);
                      templateBuilder.AddAttribute(133, "Id", attribute.Name.ToLower());
                      templateBuilder.AddAttribute(134, "Value", numberQualifier.Value);
                      templateBuilder.AddAttribute(135, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ((NumberQualifierDto)attribute.Qualifier).Value = value));
                      templateBuilder.AddAttribute(136, "ValueExpression", (Expression<Func<decimal?>>)(() => ((NumberQualifierDto)attribute.Qualifier).Value));
                      templateBuilder.CloseComponent();
                    }
                    else if (attribute.DataType == FirmAttributeDataTypeDto.Date)
                    {
                      var dateQualifier = (DateQualifierDto)attribute.Qualifier;
                      // Nullable DateTime lets an untouched picker stay null, and the display
                      // format matches the one OnSubmitHandler uses when sending dates.
                      templateBuilder.OpenComponent<TelerikDatePicker<DateTime?>>(137);
                      templateBuilder.AddAttribute(138, "Class", inputClass);
                      templateBuilder.AddAttribute(139, "Width", "100%");
                      templateBuilder.AddAttribute(140, "Format", "MM/dd/yyyy");
                      templateBuilder.AddAttribute(141, "Value", dateQualifier.Value);
                      templateBuilder.AddAttribute(142, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, value => ((DateQualifierDto)attribute.Qualifier).Value = value));
                      templateBuilder.AddAttribute(143, "ValueExpression", (Expression<Func<DateTime?>>)(() => ((DateQualifierDto)attribute.Qualifier).Value));
                      templateBuilder.CloseComponent();
                    }

                    // When an error is set and the value is still empty, the red message is drawn
                    // and the template returns early, so the clearing step below is skipped.
                    if (!string.IsNullOrEmpty(attribute.ErrorMessage))
                    {
                      if (attribute.Qualifier.GetValueObject() == null || string.IsNullOrEmpty(attribute.Qualifier.GetValueObject().ToString()))
                      {
                        templateBuilder.OpenElement(144, "span");
                        templateBuilder.AddAttribute(145, "style", "color: #dc3545; margin-top: 4px; display: flex; font-size: .75rem; font-style: normal;");
                        templateBuilder.AddContent(146, attribute.ErrorMessage);
                        templateBuilder.CloseElement();
                        return;
                      }
                    }

                    // Reached with an error still set only when the value is non-empty, and then
                    // the error is cleared during render, taking effect on the next render.
                    if (!string.IsNullOrEmpty(attribute.ErrorMessage))
                    {
                      if (attribute.Qualifier.GetValueObject() != null || !string.IsNullOrEmpty(attribute.Qualifier.GetValueObject().ToString()))
                      {
                        attribute.ErrorMessage = string.Empty;
                      }
                    }
                  }));
                  itemsBuilder.CloseComponent();
                }
              }
            }));
            builder.AddAttribute(147, "FormButtons", (RenderFragment)(buttonsBuilder =>
            {
              // Required attributes are checked here directly because IsFormComplete covers only
              // the view model's annotations; for example one required number left null keeps the
              // button disabled even when all fixed fields are valid.
              var isEnabled = IsFormComplete
                && FirmRequestViewModel.FirmAttributeVMs
                  .Where(x => !x.Optional)
                  .All(x => x.Qualifier.GetValueObject() != null && !string.IsNullOrEmpty(x.Qualifier.GetValueObject()?.ToString()))
                && !IsSubmitting;

              buttonsBuilder.OpenComponent<TelerikButton>(148);
              buttonsBuilder.AddAttribute(149, "Class", "primary-button");
              buttonsBuilder.AddAttribute(150, "Enabled", isEnabled);
              // The click handler is async, so the button stays disabled and shows the spinner
              // until the API call returns and the form is hidden.
              buttonsBuilder.AddAttribute(151, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSubmitHandler));
              buttonsBuilder.AddAttribute(152, "ChildContent", (RenderFragment)(contentBuilder =>
              {
                // While submitting, the caption is a small spinner followed by "Submitting...";
                // the early return keeps the normal "Submit" caption from also being added.
                if (IsSubmitting)
                {
                  contentBuilder.AddMarkupContent(153, "<span class=\"spinner-border\" role=\"status\" style=\"height: 1rem; width: 1rem;\"></span>\r\n                ");
                  contentBuilder.AddMarkupContent(154, "<span>Submitting...</span>");
                  return;
                }
                contentBuilder.AddMarkupContent(155, "<span>Submit</span>");
              }));
              buttonsBuilder.CloseComponent();
            }));
            builder.CloseComponent();
          }
          else
          {
            // Reached after a submit attempt, when IsFormVisible is false; shows the success or
            // failure text set by OnSubmitHandler.
            builder.AddMarkupContent(156, "<br>\r\n        ");
            builder.OpenElement(157, "h5");
            builder.AddContent(158, FormSubmissionMessage);
            builder.CloseElement();
          }
        }
        else
        {
          // Disabled registration path: shows the message set in OnInitialized.
          builder.AddMarkupContent(159, "<br>\r\n      ");
          builder.OpenElement(160, "h5");
          builder.AddContent(161, FormSubmissionMessage);
          builder.CloseElement();
        }
      }
      else
      {
        // Shown only while IsLoading is true, which in practice is only during OnInitialized,
        // since both of its paths reset the flag before the first render.
        builder.AddMarkupContent(162, "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n      <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>");
      }
      builder.CloseElement();
      builder.AddMarkupContent(163, "\r\n\r\n");
      // Defines alert-style, the class put on attribute inputs whose ErrorMessage is non-empty,
      // giving them a red border and focus ring.
      builder.AddMarkupContent(164, "<style>\r\n  .alert-style {\r\n    border-color: #dc3545;\r\n  }\r\n\r\n  .alert-style:focus {\r\n    border-color: #dc3545;\r\n  }\r\n\r\n  .alert-style:focus-within { \r\n    box-shadow: 0 0 0 0.25rem rgba(220, 53, 69, 0.25);\r\n    border-color: #dc3545;\r\n  }\r\n</style>");
    }
  }
}
