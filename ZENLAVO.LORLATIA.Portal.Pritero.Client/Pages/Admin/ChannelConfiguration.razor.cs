/*
 * Holds the state behind an admin page, routed at /admin/channelConfiguration/{id} inside
 * AdminLayout, that edits one channel held in ChannelVM. Most properties are pass-through
 * wrappers. The getter reads a member of ChannelVM or of one of its sections (DocumentRepository,
 * TestSettings, FirmSettings, GlobalStyle, LoginPage, DashboardStyle, SubmittalHistoryPage,
 * ProjectBuilderPage). The setter writes the value back and then calls ChannelUpdated. The
 * remaining members are page-local state: dialog flags, selections, search text, error messages
 * and publish bookkeeping. None of the wrappers checks for null, so ChannelVM and the section a
 * wrapper uses must be assigned before the page binds to it.
 */
using System.Collections.ObjectModel;
using Blazored.LocalStorage;
using global::Microsoft.AspNetCore.Components;
using global::Microsoft.AspNetCore.Components.Forms;
using global::Microsoft.JSInterop;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin;

[Layout(typeof(AdminLayout))]
[Route("/admin/channelConfiguration/{id}")]
public partial class ChannelConfiguration
{
    private const int _timerTime = 1000;
    /// <summary>
    /// Starts false, which is also the bool default. It is a plain field, so changing it does not
    /// by itself cause the component to render again.
    /// </summary>
    private bool UpdateTimerRunning = false;
    private const int OrganizationTabIndex = 1;
    private const int ApplicationTabIndex = 6;

    /// <summary>
    /// Filled from the {id} segment of the route. Blazor matches the segment to this property by
    /// name without regard to case and passes the raw text, so no numeric or format check happens
    /// here.
    /// </summary>
    [Parameter]
    public string? Id { get; set; }
    
    /// <summary>
    /// A plain auto-property with no link to ChannelVM. It starts false, and the wrappers below do
    /// not consult it before dereferencing ChannelVM.
    /// </summary>
    private bool ChannelLoaded { get; set; }

    /// <summary>
    /// Supplied by an ancestor that cascades a Telerik DialogFactory. It stays null when no such
    /// ancestor exists, so any caller has to check for null before showing a dialog.
    /// </summary>
    [CascadingParameter] public DialogFactory? Dialogs { get; set; }

    /// <summary>
    /// Until it is assigned, this DateTime holds its default, DateTime.MinValue.
    /// </summary>
    private DateTime LastChangeTimestamp { get; set; }

/******** Sub Organizations ********/
    const int SubOrganizationsTabIndex = 0;
    const int ChannelPermissionsTabIndex = 1;
    const int FirmSettingsTabIndex = 2;
    
    /// <summary>
    /// The three loading flags are independent and each starts false, so one list can show as
    /// loading while the others do not.
    /// </summary>
    private bool LoadingChannelFirms { get; set; }
    private bool LoadingChannelFirmUsers { get; set; }
    private bool LoadingChannelUserRecords { get; set; }
    /// <summary>
    /// A non-nullable string with no initializer, so it holds null until assigned. The nullable
    /// annotation gives only a compile-time warning and does not prevent null at run time.
    /// </summary>
    private string _testEmailAddress;
    /// <summary>
    /// Starts at 0, which equals SubOrganizationsTabIndex, so that constant matches the index the
    /// page begins with.
    /// </summary>
    private int ActiveTabIndex { get; set; }

    /******** End Sub Organizations ********/
    private int OrgActiveTabIndex { get; set; }
    public int Skip { get; set; }
    public int Limit { get; set; }
    /// <summary>
    /// No initializer, so it is null until assigned, even though it is declared non-nullable.
    /// </summary>
    private string InitialURI { get; set; }

    /******** Channel Configuration ***********/
    private string ChannelAlias
    { 
        // Reads ChannelVM on every access and keeps no cached copy, so the next render shows
        // whatever the view model holds at that moment. The wrappers below follow the same shape.
        get
        {
            return ChannelVM.ChannelAlias;
        }
        set
        {
            ChannelVM.ChannelAlias = value;
            // Runs after the assignment, so ChannelUpdated sees the new alias. No equality check
            // is made, so setting the same text again still calls it.
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Like ChannelAlias, this writes straight into ChannelVM and then calls ChannelUpdated, with
    /// no trimming or validation of the identifier.
    /// </summary>
    private string APIId
    {
        get
        {
            return ChannelVM.APIId;
        }
        set
        {
            ChannelVM.APIId = value;
            ChannelUpdated();
        }
    }

    private string APIKey
    {
        get
        {
            // Returns the same fixed run of asterisks on every call and never the stored key.
            // Having no setter, a binding to it can neither change the key nor trigger
            // ChannelUpdated.
            return "************************";
        }
    }

    private string APIAccessId
    {
        get
        {
            // Reads through DocumentRepository, so this getter throws when ChannelVM is null and
            // also when DocumentRepository is null.
            return ChannelVM.DocumentRepository.ApiAccessId;
        }
        set
        {
            ChannelVM.DocumentRepository.ApiAccessId = value;
            ChannelUpdated();
        }
    }

    private string ApiAccessKey
    {
        get
        {
            // Returns the same fixed mask as APIKey and never reads DocumentRepository. With no
            // setter, this property cannot change the stored access key or call ChannelUpdated.
            return "************************";
        }
    }

    /// <summary>
    /// Only the key identifier is exposed here. The wrapper stores whatever text it is given into
    /// DocumentRepository, with no format check.
    /// </summary>
    private string EncryptionKeyId
    {
        get
        {
            return ChannelVM.DocumentRepository.EncryptionKeyId;
        }
        set
        {
            ChannelVM.DocumentRepository.EncryptionKeyId = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Any string, including an empty one, is written to DocumentRepository.BucketName as given,
    /// followed by ChannelUpdated.
    /// </summary>
    private string BucketName
    {
        get
        {
            return ChannelVM.DocumentRepository.BucketName;
        }
        set
        {
            ChannelVM.DocumentRepository.BucketName = value;
            ChannelUpdated();
        }
    }
    /// <summary>
    /// The lowercase name is kept as it stands. The setter replaces the whole RegionEndpointDto
    /// reference on DocumentRepository rather than copying its members.
    /// </summary>
    private RegionEndpointDto regionEndpoint
    {
        get
        {
            return ChannelVM.DocumentRepository.regionEndpoint;
        }
        set
        {
            ChannelVM.DocumentRepository.regionEndpoint = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Stores the chosen SSEMethodDto without checking it against the region, bucket or
    /// EncryptionKeyId. Combining these values is left to whatever consumes DocumentRepository.
    /// </summary>
    private SSEMethodDto ServerEncryptionMethod
    {
        get
        {
            return ChannelVM.DocumentRepository.ServerEncryptionMethod;
        }
        set
        {
            ChannelVM.DocumentRepository.ServerEncryptionMethod = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Replaces ChannelVM.EULABehavior and calls ChannelUpdated. EULAVersion and the EULA text are
    /// separate properties, so changing the behavior leaves both of them untouched.
    /// </summary>
    private EULABehaviorDto EULABehavior
    {
        get
        {
            return ChannelVM.EULABehavior;
        }
        set
        {
            ChannelVM.EULABehavior = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// A plain auto-property, not a wrapper. Typing into it neither reaches ChannelVM nor calls
    /// ChannelUpdated.
    /// </summary>
    private string EULATextAreaContent { get; set; }

    private string EULAVersion 
    {
        get
        {
            // Turns the stored int into text for the input. For example, a stored 3 is shown as
            // "3", and typing "3" back parses to the same value.
            return ChannelVM.EULAVersion.ToString();
        }
        set
        {
            // A null or empty entry becomes "0", so clearing the field stores version 0 and still
            // calls ChannelUpdated instead of being ignored.
            if (string.IsNullOrEmpty(value)) value = "0";
            // int.TryParse rejects text such as "1.5" or "abc", and values above 2147483647 or
            // below -2147483648. In those cases the method returns before ChannelUpdated runs, so
            // the stored version keeps its old value.
            if (!int.TryParse(value, out var version)) return;
            // Example: " 42 " parses to 42 because int.TryParse accepts surrounding whitespace, so
            // 42 is stored and ChannelUpdated runs. A lone space is not empty, so it fails to
            // parse and the old version stays.
            ChannelVM.EULAVersion = version;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Guest test mode and channel user test mode are separate flags. Setting one leaves the other
    /// as it was.
    /// </summary>
    private bool GuestTestModeEnabled
    { 
        get
        {
            return ChannelVM.TestSettings.GuestTestModeEnabled;
        }
        set
        {
            ChannelVM.TestSettings.GuestTestModeEnabled = value;
            ChannelUpdated();
        }
    }
    private bool ChannelUserTestModeEnabled
    { 
        get
        {
            return ChannelVM.TestSettings.ChannelUserTestModeEnabled;
        }
        set
        {
            ChannelVM.TestSettings.ChannelUserTestModeEnabled = value;
            ChannelUpdated();
        }
    }
    /// <summary>
    /// The getter returns the list object itself. Calling Add or Remove on it edits
    /// ChannelVM.TestSettings directly but skips this setter, so ChannelUpdated runs only when a
    /// whole list is assigned.
    /// </summary>
    private List<string> TestModeFirms
    {
        get
        {
            return ChannelVM.TestSettings.TestModeFirms;
        }
        set
        {
            ChannelVM.TestSettings.TestModeFirms = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Same behavior as TestModeFirms: in-place edits to the returned list reach ChannelVM without
    /// calling ChannelUpdated. A null assigned here is stored as null.
    /// </summary>
    private List<string> TestModeEmailExpressions
    {
        get
        {
            return ChannelVM.TestSettings.TestModeEmailExpressions;
        }
        set
        {
            ChannelVM.TestSettings.TestModeEmailExpressions = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The four AllowAdmin flags are independent booleans on FirmSettings. Nothing here makes one
    /// depend on another, and each toggle calls ChannelUpdated on its own.
    /// </summary>
    private bool AllowAdminProfileManagement 
    { 
        get
        {
            return ChannelVM.FirmSettings.AllowAdminProfileManagement;
        }
        set
        {
            ChannelVM.FirmSettings.AllowAdminProfileManagement = value;
            ChannelUpdated();
        }
    }


    private bool AllowAdminAttributeManagement 
    { 
        get
        {
            return ChannelVM.FirmSettings.AllowAdminAttributeManagement;
        }
        set
        {
            ChannelVM.FirmSettings.AllowAdminAttributeManagement = value;
            ChannelUpdated();
        }
    }

    private bool AllowAdminUserInvitations 
    { 
        get
        {
            return ChannelVM.FirmSettings.AllowAdminUserInvitations;
        }
        set
        {
            ChannelVM.FirmSettings.AllowAdminUserInvitations = value;
            ChannelUpdated();
        }
    }


    private bool AllowAdminUserRemoval 
    { 
        get
        {
            return ChannelVM.FirmSettings.AllowAdminUserRemoval;
        }
        set
        {
            ChannelVM.FirmSettings.AllowAdminUserRemoval = value;
            ChannelUpdated();
        }
    }

    private bool IsEULAContentDialogVisible { get; set; }
    private bool EditEULA { get; set; }   

    /// <summary>
    /// The email expression dialog fields are page-local. None of them is part of ChannelVM, and
    /// changing them does not call ChannelUpdated.
    /// </summary>
    private string NewEmailExpression { get; set; }
    private string SelectedEmailExpression { get; set; }
    private string EmailExpressionErrorMessage { get; set; }
    private string RemoveEmailExpressionMessage { get; set; }
    private bool IsEditEmailExpression { get; set; }
    private bool IsAddEditEmailExpressionDialogVisible { get; set; }
    private bool IsRemoveEmailExpressionDialogVisible { get; set; }

    // API Access Key/Secret Modal
    private ApiKeyRequest ApiKeyRequest { get; set; }
    /// <summary>
    /// These window flags start false, so no API key, update or status window is open when the
    /// component is created.
    /// </summary>
    private bool IsApiAccessKeyWindowVisible { get; set; } = false;
    private bool IsUpdateWindowVisible { get; set; } = false;
    private bool IsStatusWindowVisible { get; set; } = false;
    private bool IsForDocumentStorage { get; set; } = false;
    private bool statusLoaded { get; set; }

    // Properties used to publish a Channel
    private ChannelWorkspaceDto ChannelWorkspace { get; set; }
    /// <summary>
    /// The object every wrapper reads and writes. It is non-nullable but has no initializer, so it
    /// is null until assigned, and reading any wrapper before then throws NullReferenceException.
    /// </summary>
    private ChannelViewModel ChannelVM { get; set; }
    /// <summary>
    /// StoredHashes and the two hash strings are plain holders that stay null until assigned.
    /// Nothing in these properties computes or compares them.
    /// </summary>
    private WorkspaceHashesResponse StoredHashes { get; set; }
    private string ChannelHashBeforeSave { get; set; }
    private string ChannelHashAfterSave { get; set; }
    private bool IsPublishValidationSuccessfulDialogVisible { get; set; }
    private bool ArePublishValidationMessagesVisible { get; set; }
    private bool IsWorkspaceRaceConditionDialogVisible { get; set; }
    private bool IsPublishChannelConfirmationDialogVisible { get; set; }
    private bool IsWorkspaceHasChangedDialogVisible { get; set; }
    

    /// <summary>
    /// The publish, update and validate flags are independent and all start false. Nothing here
    /// stops two of them from being true at once.
    /// </summary>
    private bool IsPublishing { get; set; } = false;
    private bool IsUpdating { get; set; } = false;
    private bool IsValidating { get; set; } = false;


	/******* Firm Settings ********/

    private ObservableCollection<FirmGroupDto>? FirmGroups { get; set; }
    /// <summary>
    /// These selections are nullable and have no initializer, so each is null, not empty, until
    /// assigned. Code that enumerates them must handle null.
    /// </summary>
    private IEnumerable<FirmGroupDto>? SelectedFirmGroups { get; set; }
    private IEnumerable<ChannelFirmImportRecord>? SelectedFirmImports { get; set; }
    private IEnumerable<PortalUserSummaryDto>? SelectedFirmImportUsers { get; set; }
    private IEnumerable<PortalUserSummaryDto>? SelectedExistingUsers { get; set; }
    private ChannelFirmsImportRequest? FirmImportRequest { get; set; }

    /// <summary>
    /// Null until a firm is chosen. The nullable annotation marks that state as expected.
    /// </summary>
    private ChannelFirmDto? SelectedChannelFirm { get; set; }

    private bool IsImportSpecificFirmsDialogVisible { get; set; }
    private bool IsImportFirmGroupsDialogVisible { get; set; }
    private bool IsAddExistingUsersDialogVisible { get; set; }
    private bool IsErrorAddingUsersDialogVisible { get; set; }
    private bool IsNonExistingUsersDialogVisible { get; set; }

    private bool IsAddNewFirmAttributeDialogVisible { get; set; }
    private bool EditingFirmAttribute { get; set; }
    private bool IsFirmPrimaryContactEditorVisible { get; set; }
    private string PrimaryContactToEdit { get; set; }
    private string SearchName { get; set; }
    private string SearchFirmName { get; set; }
    private string SearchChannelUsers { get; set; }

    /// <summary>
    /// Exposed as RegistrationFormTitle but stored in FirmSettings.RegistrationTitle. The setter
    /// writes there and calls ChannelUpdated.
    /// </summary>
    private string RegistrationFormTitle
    {
        get
        {
            return ChannelVM.FirmSettings.RegistrationTitle;
        }
        set
        {
            ChannelVM.FirmSettings.RegistrationTitle = value;
            ChannelUpdated();
        }
    }

    private string FirmRegistrationCustomContent
    {
        get
        {
            return ChannelVM.FirmSettings.RegistrationCustomContent;
        }
        set
        {
            ChannelVM.FirmSettings.RegistrationCustomContent = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Despite the name, this is backed by FirmSettings.CoreFirmAttributes, so the selection is the
    /// stored channel configuration itself. Assigning a new list changes the channel and calls
    /// ChannelUpdated, while in-place edits to the list skip the call.
    /// </summary>
    private List<FirmAttributeConfigurationDto> SelectedFirmAttributes
    {
        get
        {
            return ChannelVM.FirmSettings.CoreFirmAttributes;
        }
        set
        {
            ChannelVM.FirmSettings.CoreFirmAttributes = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// A long, so record counts above int.MaxValue fit. It is page-local and starts at 0.
    /// </summary>
    private long TotalUserRecords { get; set; }

    bool IsSmall { get; set; }
    bool IsMedium { get; set; }

    /// <summary>
    /// Exposed as FirmRegistrationEnabled and stored in FirmSettings.RegistrationEnabled. Toggling
    /// it leaves RegistrationFormTitle and FirmRegistrationCustomContent unchanged.
    /// </summary>
    private bool FirmRegistrationEnabled
    {
        get
        {
            return ChannelVM.FirmSettings.RegistrationEnabled;
        }
        set
        {
            ChannelVM.FirmSettings.RegistrationEnabled = value;
            ChannelUpdated();
        }
    }

// Global Styling
    private string GlobalStylingHeader
    { 
        // Header, Footer and Styling are stored exactly as the editor supplies them. No trimming,
        // length limit or validation happens on the way into GlobalStyle.
        get
        {
            return ChannelVM.GlobalStyle.Header;
        }
        set
        {
            ChannelVM.GlobalStyle.Header = value;
            ChannelUpdated();
        }
    }

    private string GlobalStylingFooter
    { 
        get
        {
            return ChannelVM.GlobalStyle.Footer;
        }
        set
        {
            ChannelVM.GlobalStyle.Footer = value;
            ChannelUpdated();
        }
    }

    private string GlobalStylingStyling
    { 
        get
        {
            return ChannelVM.GlobalStyle.Styling;
        }
        set
        {
            ChannelVM.GlobalStyle.Styling = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Any int is stored, including 0 and negative values. No range check happens before
    /// ChannelUpdated.
    /// </summary>
    private int GlobalStylingHeaderHeight
    { 
        get
        {
            return ChannelVM.GlobalStyle.HeaderHeight;
        }
        set
        {
            ChannelVM.GlobalStyle.HeaderHeight = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// As with the header height, the footer height is written without bounds. Example: assigning
    /// -5 stores -5.
    /// </summary>
    private int GlobalStylingFooterHeight
    { 
        get
        {
            return ChannelVM.GlobalStyle.FooterHeight;
        }
        set
        {
            ChannelVM.GlobalStyle.FooterHeight = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Page-local choice of which page to preview. It is not part of ChannelVM and setting it does
    /// not call ChannelUpdated.
    /// </summary>
    private string SelectedPreviewPage { get; set; }

    /// <summary>
    /// Kept in GlobalStyle rather than LoginPage or DashboardStyle. The setter writes there and
    /// calls ChannelUpdated.
    /// </summary>
    private bool ShowSubmittalReportPage
    {
        get
        {
            return ChannelVM.GlobalStyle.ShowSubmittalReportPage;
        }
        set
        {
            ChannelVM.GlobalStyle.ShowSubmittalReportPage = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Replaces GlobalStyle.RedirectBehavior with the given DefaultRedirectBehaviorDto and calls
    /// ChannelUpdated.
    /// </summary>
    private DefaultRedirectBehaviorDto RedirectBehavior
    {
        get
        {
            return ChannelVM.GlobalStyle.RedirectBehavior;
        }
        set
        {
            ChannelVM.GlobalStyle.RedirectBehavior = value;
            ChannelUpdated();
        }
    }

// Login page configuration
    private string LoginPagePrimaryTitle
    { 
        // The login page wrappers below all read and write ChannelVM.LoginPage, so a null
        // LoginPage makes every one of them throw.
        get
        {
            return ChannelVM.LoginPage.PrimaryTitle;
        }
        set
        {
            ChannelVM.LoginPage.PrimaryTitle = value;
            ChannelUpdated();
        }
    }

    private string LoginPageSecondaryTitle
    { 
        get
        {
            return ChannelVM.LoginPage.SecondaryTitle;
        }
        set
        {
            ChannelVM.LoginPage.SecondaryTitle = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Guest login and the two guest access flags are stored independently. Turning guest login off
    /// does not clear AllowGuestAccessToDownload or AllowGuestAccessToViewSubmittalDetails.
    /// </summary>
    private bool LoginPageGuestLoginEnabled
    { 
        get
        {
            return ChannelVM.LoginPage.GuestLoginEnabled;
        }
        set
        {
            ChannelVM.LoginPage.GuestLoginEnabled = value;
            ChannelUpdated();
        }
    }


    private bool AllowGuestAccessToDownload
    { 
        get
        {
            return ChannelVM.LoginPage.AllowGuestAccessToDownload;
        }
        set
        {
            ChannelVM.LoginPage.AllowGuestAccessToDownload = value;
            ChannelUpdated();
        }
    }

    private bool AllowGuestAccessToViewSubmittalDetails
    { 
        get
        {
            return ChannelVM.LoginPage.AllowGuestAccessToViewSubmittalDetails;
        }
        set
        {
            ChannelVM.LoginPage.AllowGuestAccessToViewSubmittalDetails = value;
            ChannelUpdated();
        }
    }



    /// <summary>
    /// Stored on LoginPage even though it concerns where a user lands after signing in.
    /// </summary>
    private bool NavigateLoggedInUserToFirmDashboard
    { 
        get
        {
            return ChannelVM.LoginPage.NavigateLoggedInUserToFirmDashboard;
        }
        set
        {
            ChannelVM.LoginPage.NavigateLoggedInUserToFirmDashboard = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// A single flag on LoginPage. The setter writes it and calls ChannelUpdated, with no coupling
    /// to the other login settings.
    /// </summary>
    private bool PasswordResetEnabled
    { 
        get
        {
            return ChannelVM.LoginPage.PasswordResetEnabled;
        }
        set
        {
            ChannelVM.LoginPage.PasswordResetEnabled = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The four custom content strings for the main and guest logins, upper and lower, are stored
    /// separately and as given. Editing one leaves the other three unchanged.
    /// </summary>
    private string MainLoginUpperCustomContent
    { 
        get
        {
            return ChannelVM.LoginPage.MainLoginUpperCustomContent;
        }
        set
        {
            ChannelVM.LoginPage.MainLoginUpperCustomContent = value;
            ChannelUpdated();
        }
    }

    private string MainLoginLowerCustomContent
    { 
        get
        {
            return ChannelVM.LoginPage.MainLoginLowerCustomContent;
        }
        set
        {
            ChannelVM.LoginPage.MainLoginLowerCustomContent = value;
            ChannelUpdated();
        }
    }

    private string GuestLoginUpperCustomContent
    { 
        get
        {
            return ChannelVM.LoginPage.GuestLoginUpperCustomContent;
        }
        set
        {
            ChannelVM.LoginPage.GuestLoginUpperCustomContent = value;
            ChannelUpdated();
        }
    }

    private string GuestLoginLowerCustomContent
    { 
        get
        {
            return ChannelVM.LoginPage.GuestLoginLowerCustomContent;
        }
        set
        {
            ChannelVM.LoginPage.GuestLoginLowerCustomContent = value;
            ChannelUpdated();
        }
    }


// Dashboard Styling (and more)

    private bool EnableFileUploadGroups
    {
        // Exposed under a different name from its backing member,
        // DashboardStyle.StaticStyle.FileUploadGroupsEnabled. Each dashboard wrapper goes through
        // both DashboardStyle and StaticStyle, so either being null throws.
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsEnabled;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsEnabled = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The show flag and the display text of each chart are separate members. Hiding a chart leaves
    /// its display text stored.
    /// </summary>
    private bool ShowMonthlyStatusValuesChart
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.ShowMonthlyStatusValuesChart;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.ShowMonthlyStatusValuesChart = value;
            ChannelUpdated();
        }
    }

    private bool ShowTotalStatusValuesChart
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.ShowTotalStatusValuesChart;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.ShowTotalStatusValuesChart = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Stored as given in StaticStyle, so an empty string is kept as empty rather than replaced.
    /// </summary>
    private string MonthlyStatusValuesChartDisplayText
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.MonthlyStatusValuesChartDisplayText;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.MonthlyStatusValuesChartDisplayText = value;
            ChannelUpdated();
        }
    }

    private string TotalStatusValuesChartDisplayText
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.TotalStatusValuesChartDisplayText;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.TotalStatusValuesChartDisplayText = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The results titles and search placeholders below are plain strings on StaticStyle. Each
    /// setter writes one member and calls ChannelUpdated.
    /// </summary>
    private string DashboardSubmittalResultsTitle
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.DashboardSubmittalResultsTitle;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.DashboardSubmittalResultsTitle = value;
            ChannelUpdated();
        }
    }

    private string DashboardFileUploadGroupsResultsTitle
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.DashboardFileUploadGroupsResultsTitle;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.DashboardFileUploadGroupsResultsTitle = value;
            ChannelUpdated();
        }
    }

    private string SubmittalSummariesResultsTitle
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.SubmittalSummariesResultsTitle;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.SubmittalSummariesResultsTitle = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Placeholder text for the submittal summaries status search. It is stored without trimming.
    /// </summary>
    private string SubmittalSummariesSearchStatusPlaceholder
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.SubmittalSummariesSearchStatusPlaceholder;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.SubmittalSummariesSearchStatusPlaceholder = value;
            ChannelUpdated();
        }
    }

    private string SubmittalSummariesSearchTermPlaceholder
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.SubmittalSummariesSearchTermPlaceholder;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.SubmittalSummariesSearchTermPlaceholder = value;
            ChannelUpdated();
        }
    }

    private string FileUploadGroupsResultsTitle
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsResultsTitle;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsResultsTitle = value;
            ChannelUpdated();
        }
    }
    private string FileUploadEventsResultsTitle
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.FileUploadEventsResultsTitle;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.FileUploadEventsResultsTitle = value;
            ChannelUpdated();
        }
    }

    private string FileUploadGroupsSearchStatusPlaceholder
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsSearchStatusPlaceholder;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsSearchStatusPlaceholder = value;
            ChannelUpdated();
        }
    }

    private string FileUploadGroupsSearchTermPlaceholder
    {
        get
        {
            return ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsSearchTermPlaceholder;
        }
        set
        {
            ChannelVM.DashboardStyle.StaticStyle.FileUploadGroupsSearchTermPlaceholder = value;
            ChannelUpdated();
        }
    }
    
    /// <summary>
    /// Assigning a new list calls ChannelUpdated. Adding or removing groups on the returned list
    /// changes DashboardStyle directly without that call.
    /// </summary>
    private List<SubmittalFilteredDisplayGroupDto> SubmittalFilteredDisplayGroups
    {
        get
        {
            return ChannelVM.DashboardStyle.SubmittalFilteredDisplayGroups;
        }
        set
        {
            ChannelVM.DashboardStyle.SubmittalFilteredDisplayGroups = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Unlike most wrappers here, this setter replaces the list on DashboardStyle without calling
    /// ChannelUpdated.
    /// </summary>
    private List<SubmittalInfoDisplayRecordDto> SubmittalInfoDisplayRecords
    {
        get
        {
            return ChannelVM.DashboardStyle.SubmittalInfoDisplayRecords;
        }
        set
        {
            ChannelVM.DashboardStyle.SubmittalInfoDisplayRecords = value;
        }
    }

    /// <summary>
    /// Like SubmittalInfoDisplayRecords, this setter assigns the list without calling
    /// ChannelUpdated.
    /// </summary>
    private List<CustomSubmittalInfoDisplayRecordDto> CustomSubmittalInfoDisplayRecords
    {
        get
        {
            return ChannelVM.DashboardStyle.CustomSubmittalInfoDisplayRecords;
        }
        set
        {
            ChannelVM.DashboardStyle.CustomSubmittalInfoDisplayRecords = value;
        }
    }

    /// <summary>
    /// Page-local list of statuses for the group editor. It is not part of ChannelVM and is null
    /// until assigned.
    /// </summary>
    private List<string> AvailableSubmittalFilteredDisplayGroupStatuses { get; set; }
    
    /// <summary>
    /// Selected items and their error messages are page-local, and they are null until assigned.
    /// </summary>
    private SubmittalFilteredDisplayGroupDto SelectedSubmittalFilteredDisplayGroup { get; set; }
    private SubmittalInfoDisplayRecordDto SelectedSubmittalInfoDisplayRecord { get; set; }
    private CustomSubmittalInfoDisplayRecordDto SelectedCustomSIDR { get; set; }
    private string SubmittalFilteredDisplayGroupErrorMessage { get; set; }
    private string SubmittalInfoDisplayRecordErrorMessage { get; set; }
    private string CustomSIDRErrorMessage { get; set; }
    private string RemoveSubmittalFilteredGroupMessage { get; set; }
    /// <summary>
    /// Page-local text for the refresh confirmation. Setting it does not open the dialog;
    /// IsRefreshSIDRConfirmationVisible controls that separately.
    /// </summary>
    private string RefreshSIDRConfirmationContent { get; set; }

    private bool IsRemoveSubmittalFilteredGroupDialogVisible { get; set; }
    private bool IsAddEditSubmittalFilteredDisplayGroupDialogVisible { get; set; }
    private bool IsEditSubmittalInfoDisplayRecordDialogVisible { get; set; }
    private bool IsAddEditCustomSIDRDialogVisible { get; set; }
    private bool IsRefreshSIDRConfirmationVisible { get; set; }

    // Submittal History Tab
    
    private string SubmittalHistoryPrimaryTitle
    {
        get
        {
            // The submittal history wrappers read and write ChannelVM.SubmittalHistoryPage, so
            // they throw when that section is null.
            return ChannelVM.SubmittalHistoryPage.PrimaryTitle;
        }
        set
        {
            ChannelVM.SubmittalHistoryPage.PrimaryTitle = value;
            ChannelUpdated();
        }
    }

    private string CreateNewProjectButtonText
    {
        get
        {
            return ChannelVM.SubmittalHistoryPage.CreateNewProjectButtonText;
        }
        set
        {
            ChannelVM.SubmittalHistoryPage.CreateNewProjectButtonText = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The edit and export permissions are independent flags on SubmittalHistoryPage. Each calls
    /// ChannelUpdated on its own.
    /// </summary>
    private bool UsersMayEditAllSubmittals
    {
        get
        {
            return ChannelVM.SubmittalHistoryPage.UsersMayEditAllSubmittals;
        }
        set
        {
            ChannelVM.SubmittalHistoryPage.UsersMayEditAllSubmittals = value;
            ChannelUpdated();
        }
    }

    private bool UsersMayExportSubmittals
    {
        get
        {
            return ChannelVM.SubmittalHistoryPage.UsersMayExportSubmittals;
        }
        set
        {
            ChannelVM.SubmittalHistoryPage.UsersMayExportSubmittals = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Page-local sample rows. They are not part of ChannelVM, and changing them does not call
    /// ChannelUpdated.
    /// </summary>
    private List<SubmittalHistoryDto> ExampleSubmittalHistory { get; set; }

    /// <summary>
    /// The default! only silences the nullable warning. The property is still null until a grid
    /// reference is assigned to it.
    /// </summary>
    private TelerikGrid<SubmittalHistoryDto> SubmittalHistoryGrid { get; set; } = default!;

    /// <summary>
    /// Page-local name of the column chosen for removal. It is null until assigned.
    /// </summary>
    private string ColumnToRemove { get; set; }

    private bool IsRemoveColumnDialogVisible { get; set; }
    private bool IsAddColumnDialogVisible { get; set; }

    /// <summary>
    /// Formula text shown in the equation dialog. It is page-local, so editing it does not call
    /// ChannelUpdated.
    /// </summary>
    private string EquationDialogFormula { get; set; }
    private bool IsEquationDialogVisible { get; set; }
    private bool IsDeletableQualifyingExpression { get; set; }
    
    private bool RefreshEquationDialogIntellisense { get; set; }
    /// <summary>
    /// These two are public, unlike most state here, and both start false.
    /// </summary>
    public bool IsTermsAndConditionsContentVisible { get; set; }
    public bool EditTermsAndConditions { get; set; }

    /// <summary>
    /// The project builder wrappers are public, unlike the earlier ones, but otherwise behave the
    /// same: they write to ChannelVM.ProjectBuilderPage and call ChannelUpdated.
    /// </summary>
    public bool CollectCoreAppInputsWithPortalInputs
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.CollectCoreAppInputsWithPortalInputs;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.CollectCoreAppInputsWithPortalInputs = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Exposed with a ProjectBuilder prefix but stored in
    /// ProjectBuilderPage.SearchOnlyQualifiedEquipment.
    /// </summary>
    public bool ProjectBuilderSearchOnlyQualifiedEquipment
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.SearchOnlyQualifiedEquipment;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.SearchOnlyQualifiedEquipment = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Despite the Submittal prefix, this is stored in
    /// ProjectBuilderPage.StaticStyle.ServiceAreaLabel.
    /// </summary>
    public string SubmittalServiceAreaLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ServiceAreaLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ServiceAreaLabel = value;
            ChannelUpdated();
        }
    }

    public string ProjectBuilderZipCodeLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ZipCodeLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ZipCodeLabel = value;
            ChannelUpdated();
        }
    }

    public string ProjectBuilderZipCodeSearchButton
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ZipCodeSearchButton;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ZipCodeSearchButton = value;
            ChannelUpdated();
        }
    }

    public string ProjectBuilderApplicationLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ApplicationLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ApplicationLabel = value;
            ChannelUpdated();
        }
    }

    public string PostEquipmentNotSelectedText
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.PostEquipmentNotSelectedText;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.PostEquipmentNotSelectedText = value;
            ChannelUpdated();
        }
    }

    public string QplIdLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.QplIdLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.QplIdLabel = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Stored directly on ProjectBuilderPage, not on its StaticStyle, so this wrapper does not
    /// depend on StaticStyle being non-null.
    /// </summary>
    public bool AutoSearchEquipmentOnChange
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.AutoSearchEquipmentOnChange;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.AutoSearchEquipmentOnChange = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// Stored in StaticStyle, next to the labels, rather than next to AutoSearchEquipmentOnChange
    /// on ProjectBuilderPage.
    /// </summary>
    public bool HideQPLSearch
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.HideQPLSearch;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.HideQPLSearch = value;
            ChannelUpdated();
        }
    }

    public string ManufacturerLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ManufacturerLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ManufacturerLabel = value;
            ChannelUpdated();
        }
    }

    public string IncludeQualifiedEquipmentLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.IncludeQualifiedEquipmentLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.IncludeQualifiedEquipmentLabel = value;
            ChannelUpdated();
        }
    }

    public string ModelLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ModelLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ModelLabel = value;
            ChannelUpdated();
        }
    }

    public string SearchCriteriaLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.SearchCriteriaLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.SearchCriteriaLabel = value;
            ChannelUpdated();
        }
    }

    public string AddOpportunityCardTitle
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.AddOpportunityCardTitle;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.AddOpportunityCardTitle = value;
            ChannelUpdated();
        }
    }

    public string AddOpportunityCardLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.AddOpportunityCardLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.AddOpportunityCardLabel = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The account labels and button text are plain strings in StaticStyle. Each one is stored as
    /// given and followed by ChannelUpdated.
    /// </summary>
    public string ProjectBuilderAccountNumberLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.AccountNumberLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.AccountNumberLabel = value;
            ChannelUpdated();
        }
    }

    public string ProjectBuilderValidateAccountButton
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ValidateAccountButton;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ValidateAccountButton = value;
            ChannelUpdated();
        }
    }

    public string ProjectBuilderApplicationQualifierLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.ApplicationQualifierLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.ApplicationQualifierLabel = value;
            ChannelUpdated();
        }
    }

    /// <summary>
    /// The last wrapper follows the same pattern: it writes IncentiveLabel into
    /// ProjectBuilderPage.StaticStyle and then calls ChannelUpdated.
    /// </summary>
    public string ProjectBuilderIncentiveLabel
    {
        get
        {
            return ChannelVM.ProjectBuilderPage.StaticStyle.IncentiveLabel;
        }
        set
        {
            ChannelVM.ProjectBuilderPage.StaticStyle.IncentiveLabel = value;
            ChannelUpdated();
        }
    }
}
