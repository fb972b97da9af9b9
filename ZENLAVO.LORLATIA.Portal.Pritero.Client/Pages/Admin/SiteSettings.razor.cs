/*
 * An admin page that loads the site settings once and lets an administrator edit them in a
 * four-tab form and four modal windows, with the render tree built in C# instead of markup.
 * OnInitializedAsync fetches the settings through ApiClientService and wraps them in
 * SiteSettingsViewModel, and a spinner is shown until IsLoading is cleared. Inputs bind two ways
 * into the view model or into page-level strings, and each Save button sends one part of the model
 * back through its own ApiClientService call. The windows are always part of the tree, and boolean
 * flags that click handlers flip decide which are visible. Each Add… helper wraps its output in a
 * region so its callers can number their frames from zero, and the JavaScript function
 * SiteSettingsAriaAttributes runs after every render and on every tab change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.FontIcons;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Utilities;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Shared.VMs;
namespace ZENLAVO.LORLATIA.Portal.Pritero.Client.Pages.Admin
{
    /// <summary>
    /// The Route attribute makes this component the page at /admin/siteSettings, and the Layout
    /// attribute renders it inside AdminLayout.
    /// </summary>
    [Layout(typeof(AdminLayout))]
    [Route("/admin/siteSettings")]
    public class SiteSettings : ComponentBase
    {
        /// <summary>
        /// Written as raw markup at the start of every render, so the classes used below, such as
        /// tabContainer, buttonContainer and the two EULA text-area classes, are defined in the
        /// page itself.
        /// </summary>
        private const string PageStyle = @"<style>

  .apiLabel {
    border: thin solid;
    border-color: rgba(0, 0, 0, 0.08);
    color: black;
    padding: 4px 8px;
    width: 300px;
  }

  .buttonContainer {
    display: flex;
    justify-content: flex-end;
    padding-right: 0;
  }

  .tabContainer {
    padding: 10px 0 0 0;
  }

  .viewTextAreaContent {
    background-color: #eee;
    overflow: hidden;
    height: 450px;
    max-height: 450px;
    border: 1px solid #000;
    overflow-y: auto;
    padding: 0 15px 0;
  }

  .editTextAreaContent {
    height: 450px;
  }

  .success {
    color: #81EE3B;
    text-align: center;
  }

  .error {
    color: #D2482A;
    text-align: center;
  }

  .greenButton {
    background-color: #81EE3B;
  }

    .greenButton:hover {
      background-color: #81EE3B;
      color: #ffffff;
    }

  .redButton {
    background-color: #D2482A;
  }

    .redButton:hover {
      background-color: #D2482A;
      color: #ffffff;
    }
</style>

";

        /// <summary>
        /// Spinner and "Loading..." text, rendered in place of the tabs and windows while IsLoading
        /// is true.
        /// </summary>
        private const string LoadingMarkup = "<div class=\"row justify-content-center align-self-center\"><div class=\"spinner-border\" role=\"status\"></div>\r\n      <div class=\"justify-content-center align-self-center\">&nbsp;&nbsp;Loading...</div></div>";

        /// <summary>
        /// Chooses what the status window shows: StatusMessage when true, the "Updating..." text
        /// when false. SaveS3Keys sets it to true just before its StateHasChanged call and back to
        /// false right after.
        /// </summary>
        public bool statusLoaded { get; set; } = false;

        [Inject]
        private IJSRuntime JsInterop { get; set; }

        [Inject]
        private ApiClientService APIClient { get; set; }

        /// <summary>
        /// Starts as true so that the first render, which can happen while OnInitializedAsync is
        /// still waiting on the API, shows the spinner and never touches SiteSettingsVM while it is
        /// still null.
        /// </summary>
        public bool IsLoading { get; set; } = true;

        private string StatusMessage { get; set; } = string.Empty;
        private bool IsSuccessful { get; set; } = false;
        /// <summary>
        /// Null until OnInitializedAsync assigns it. Every tab renderer dereferences it and its
        /// nested objects, so none of them may run while IsLoading is true.
        /// </summary>
        private SiteSettingsViewModel SiteSettingsVM { get; set; }

        /// <summary>
        /// Bound to the Visible parameter of the EULA window. The View and Edit buttons both set
        /// it, and EditEULA picks the mode.
        /// </summary>
        private bool IsEULAContentDialogVisible { get; set; } = false;
        /// <summary>
        /// Visibility of the window for entering one new AWS access key, opened by
        /// EditApiAccessKey.
        /// </summary>
        private bool IsApiAccessKeyWindowVisible { get; set; } = false;
        /// <summary>
        /// Visibility of the window for entering an ID and key together, opened by UpdateS3Keys.
        /// </summary>
        private bool IsUpdateWindowVisible { get; set; } = false;
        /// <summary>
        /// Visibility of the status window that reports the result of SaveS3Keys.
        /// </summary>
        private bool IsStatusWindowVisible { get; set; } = false;
        /// <summary>
        /// True shows an editable text area with Save and Cancel. False shows the stored EULA
        /// read-only with a Close button.
        /// </summary>
        private bool EditEULA { get; set; } = false;
        /// <summary>
        /// Working copy of the EULA text. The Edit button copies it from the view model, so Cancel
        /// discards changes without touching the stored text, and only UpdateEULAContent writes it
        /// back.
        /// </summary>
        private string EULATextAreaContent { get; set; }
        /// <summary>
        /// A single request object, reused across saves. SaveSiteName overwrites its SiteName
        /// before each call.
        /// </summary>
        private SiteSettingsNameRequest NameRequest { get; set; } = new();
        /// <summary>
        /// A single request object, reused across saves. UpdateEULAContent sets its EULAContent
        /// before each call.
        /// </summary>
        private SiteSettingsEULARequest EULARequest { get; set; } = new();
        /// <summary>
        /// Drop-down data for the encryption method, mapping each SSEMethodDto name to its value.
        /// OnInitializedAsync fills it once.
        /// </summary>
        private Dictionary<string, SSEMethodDto> SSEMethods { get; set; } = new();
        /// <summary>
        /// Drop-down data for the region, mapping each RegionEndpointDto name to its value.
        /// OnInitializedAsync fills it once.
        /// </summary>
        private Dictionary<string, RegionEndpointDto> RegionEndPoints { get; set; } = new();
        /// <summary>
        /// String form of the email port, taken once from the loaded settings.
        /// </summary>
        private string PortNumber { get; set; } = string.Empty;
        /// <summary>
        /// Holds only the asterisks from GenerateRandomAsterisks and is used as the value of the
        /// read-only password box.
        /// </summary>
        private string AWSApiAccessKey { get; set; } = string.Empty;
        /// <summary>
        /// Key typed in the Edit API Access Key window. SaveS3Keys also fills it from NewAPIKey,
        /// and SaveApiAccessKey clears it after a completed call.
        /// </summary>
        private string NewAWSApiAccessKey { get; set; } = string.Empty;
        private string NewApiAccessKey { get; set; } = string.Empty;
        /// <summary>
        /// ID typed in the Update window. SaveS3Keys clears it after each attempt, whether the call
        /// succeeds or fails.
        /// </summary>
        private string NewAPIID { get; set; } = string.Empty;
        /// <summary>
        /// Key typed in the Update window. It is cleared together with NewAPIID.
        /// </summary>
        private string NewAPIKey { get; set; } = string.Empty;
        private string APIID { get; set; } = string.Empty;
        private string APIKey { get; set; } = string.Empty;


        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can match frames between renders.
        /// The loading branch uses 13, a number the loaded branch never uses, so switching branches
        /// replaces the content cleanly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, PageStyle);
            builder.OpenElement(1, "main");
            builder.AddAttribute(2, "role", "main");
            builder.AddAttribute(3, "id", "main");
            builder.AddMarkupContent(4, "<h3 style=\"margin-bottom: 50px;\">SiteSettings</h3>");
            // The tab strip and all four windows are built only after loading. From then on, the
            // windows stay in the tree and only their Visible parameters change.
            if (!IsLoading)
            {
                builder.OpenComponent<TelerikTabStrip>(5);
                builder.AddAttribute(6, "TabPosition", TabPosition.Top);
                // The handler ignores the new tab index and only calls the JavaScript function
                // again, because the newly shown tab's elements exist only after the switch.
                builder.AddAttribute(7, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, SettingsTabHandler));
                // The method group is cast to RenderFragment so the tab strip can call it with its
                // own builder when it renders its children.
                builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderTabs);
                builder.CloseComponent();
                // Each window helper receives one sequence number and opens a region with it, so
                // the four windows cannot clash.
                RenderApiAccessKeyWindow(builder, 9);
                RenderUpdateWindow(builder, 10);
                RenderEULAWindow(builder, 11);
                RenderStatusWindow(builder, 12);
            }
            else
            {
                builder.AddMarkupContent(13, LoadingMarkup);
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Tab order here is the order shown on screen. Each tab renders in its own region keyed by
        /// the index passed in.
        /// </summary>
        private void RenderTabs(RenderTreeBuilder builder)
        {
            AddTab(builder, 0, "General", RenderGeneralTab);
            AddTab(builder, 1, "Channel Defaults", RenderChannelDefaultsTab);
            AddTab(builder, 2, "Email Settings", RenderEmailSettingsTab);
            AddTab(builder, 3, "AWS S3 Document Repository", RenderDocumentRepositoryTab);
        }

        private void RenderGeneralTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tabContainer");
            // This row has no Save button of its own. The Save button rendered beside Database
            // Version, through SaveSiteName, is the one that stores this field.
            AddFormRow(builder, 2, "Site Name", null, "col-10", content =>
                AddTextBox(content, 0, "Site Name", SiteSettingsVM.SiteName, value => SiteSettingsVM.SiteName = value, () => SiteSettingsVM.SiteName));
            // Uses col-8 so the label (col-2), the value (col-8) and the Save column (col-2) add
            // up to a 12-column row.
            AddFormRow(builder, 3, "Database Version", null, "col-8", content =>
            {
                content.OpenElement(0, "label");
                content.AddContent(1, SiteSettingsVM.DatabaseVersion);
                content.CloseElement();
            }, SaveSiteName);
            builder.CloseElement();
        }

        private void RenderChannelDefaultsTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tabContainer");
            // The EULA is not edited inline. Both buttons open the EULA window, and only the mode
            // flag differs.
            AddFormRow(builder, 2, "EULA Content", null, "col-10", content =>
            {
                AddButton(content, 0, "View", () =>
                {
                    IsEULAContentDialogVisible = true;
                    EditEULA = false;
                }, cssClass: "marginRight");
                content.AddMarkupContent(1, "\r\n");
                AddButton(content, 2, "Edit", () =>
                {
                    // The stored text is copied before the window opens, so the edit area starts
                    // from the current EULA each time.
                    EULATextAreaContent = SiteSettingsVM.DefaultChannelSettings.EULAContent;
                    IsEULAContentDialogVisible = true;
                    EditEULA = true;
                });
            });
            AddFormRow(builder, 3, "Header", null, "col-10", content =>
                AddTextArea(content, 0, "Header", SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Header,
                    value => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Header = value,
                    () => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Header, true));
            // Numeric fields bind to ints in GlobalStyle. The label states the formula, but the
            // code does not check it.
            AddFormRow(builder, 4, "Header Height (large) in px. This value should be: l-custom-large height + menu height + 30", "headerHeight", "col-10", content =>
                AddNumericTextBox(content, 0, "headerHeight", SiteSettingsVM.DefaultChannelSettings.GlobalStyle.HeaderHeight,
                    value => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.HeaderHeight = value,
                    () => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.HeaderHeight));
            AddFormRow(builder, 5, "Footer", null, "col-10", content =>
                AddTextArea(content, 0, "Footer", SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Footer,
                    value => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Footer = value,
                    () => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Footer, true));
            AddFormRow(builder, 6, "Footer Height in px. This value should be: footer height + 20", "footerHeight", "col-10", content =>
                AddNumericTextBox(content, 0, "footerHeight", SiteSettingsVM.DefaultChannelSettings.GlobalStyle.FooterHeight,
                    value => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.FooterHeight = value,
                    () => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.FooterHeight));
            AddFormRow(builder, 7, "Styling", null, "col-10", content =>
                AddTextArea(content, 0, "Styling", SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Styling,
                    value => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Styling = value,
                    () => SiteSettingsVM.DefaultChannelSettings.GlobalStyle.Styling, true));
            // The footer Save sends only GlobalStyle, so the header, footer, styling and heights
            // are stored together. The EULA is saved separately, from its window.
            AddSaveFooter(builder, 8, SaveChannelDefaults);
            builder.CloseElement();
        }

        private void RenderEmailSettingsTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tabContainer");
            AddFormRow(builder, 2, "Socket Options", null, "col-10", content =>
                AddTextBox(content, 0, "Socket Options", SiteSettingsVM.EmailSettings.SocketOptions,
                    value => SiteSettingsVM.EmailSettings.SocketOptions = value, () => SiteSettingsVM.EmailSettings.SocketOptions));
            AddFormRow(builder, 3, "Server", null, "col-10", content =>
                AddTextBox(content, 0, "Server", SiteSettingsVM.EmailSettings.Server,
                    value => SiteSettingsVM.EmailSettings.Server = value, () => SiteSettingsVM.EmailSettings.Server));
            // The id "port" matches the label's for attribute. Arrows are switched off here,
            // unlike the height fields.
            AddFormRow(builder, 4, "Port", "port", "col-10", content =>
                AddNumericTextBox(content, 0, "port", SiteSettingsVM.EmailSettings.Port,
                    value => SiteSettingsVM.EmailSettings.Port = value, () => SiteSettingsVM.EmailSettings.Port, false));
            AddFormRow(builder, 5, "From Name", null, "col-10", content =>
                AddTextBox(content, 0, "From Name", SiteSettingsVM.EmailSettings.FromName,
                    value => SiteSettingsVM.EmailSettings.FromName = value, () => SiteSettingsVM.EmailSettings.FromName));
            AddFormRow(builder, 6, "From Email", null, "col-10", content =>
                AddTextBox(content, 0, "From Email", SiteSettingsVM.EmailSettings.FromEmail,
                    value => SiteSettingsVM.EmailSettings.FromEmail = value, () => SiteSettingsVM.EmailSettings.FromEmail));
            // Sends the whole EmailSettings object, including any unsaved edits in all five
            // fields.
            AddSaveFooter(builder, 7, SaveEmailSettings);
            builder.CloseElement();
        }

        private void RenderDocumentRepositoryTab(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tabContainer");
            // Text bound directly to DefaultDocumentRepository. It is saved by the Save button on
            // the Server Encryption Method row.
            AddFormRow(builder, 2, "AWS API Access Id", null, "col-10", content =>
                AddTextBox(content, 0, "AWS API Access Id", SiteSettingsVM.DefaultDocumentRepository.ApiAccessId,
                    value => SiteSettingsVM.DefaultDocumentRepository.ApiAccessId = value, () => SiteSettingsVM.DefaultDocumentRepository.ApiAccessId));
            // The real key is never loaded into the page. The read-only password box shows only
            // the asterisks from GenerateRandomAsterisks, and a new key is entered through the Edit
            // or Update window.
            AddFormRow(builder, 3, "AWS API Access Key", "key", "col-10", content =>
            {
                content.OpenElement(0, "input");
                content.AddAttribute(1, "type", "password");
                content.AddAttribute(2, "id", "key");
                content.AddAttribute(3, "name", "key");
                content.AddAttribute(4, "value", AWSApiAccessKey);
                content.AddAttribute(5, "size", "40");
                content.AddAttribute(6, "readonly");
                content.CloseElement();
                content.AddMarkupContent(7, "\r\n");
                // Edit opens the window for one key. Update opens the window that sends an ID and
                // a key together.
                AddButton(content, 8, " Edit", EditApiAccessKey, FontIcon.Pencil);
                content.AddMarkupContent(9, "\r\n");
                AddButton(content, 10, " Update", UpdateS3Keys, FontIcon.Upload);
            });
            AddFormRow(builder, 4, "Base Folder Path", null, "col-10", content =>
                AddTextBox(content, 0, "Base Folder Path", SiteSettingsVM.DefaultDocumentRepository.BaseFolderPath,
                    value => SiteSettingsVM.DefaultDocumentRepository.BaseFolderPath = value, () => SiteSettingsVM.DefaultDocumentRepository.BaseFolderPath));
            AddFormRow(builder, 5, "Bucket Name", null, "col-10", content =>
                AddTextBox(content, 0, "Bucket Name", SiteSettingsVM.DefaultDocumentRepository.BucketName,
                    value => SiteSettingsVM.DefaultDocumentRepository.BucketName = value, () => SiteSettingsVM.DefaultDocumentRepository.BucketName));
            AddFormRow(builder, 6, "Encryption Key Id", null, "col-10", content =>
                AddTextBox(content, 0, "Encryption Key Id", SiteSettingsVM.DefaultDocumentRepository.EncryptionKeyId,
                    value => SiteSettingsVM.DefaultDocumentRepository.EncryptionKeyId = value, () => SiteSettingsVM.DefaultDocumentRepository.EncryptionKeyId));
            // The drop-down lists RegionEndPoints by enum name and writes the selected enum value
            // straight into the repository settings.
            AddFormRow(builder, 7, "Region Endpoint", "regionEndpoint", "col-10", content =>
                AddDropDownList(content, 0, "regionEndpoint", RegionEndPoints, SiteSettingsVM.DefaultDocumentRepository.regionEndpoint,
                    value => SiteSettingsVM.DefaultDocumentRepository.regionEndpoint = value, () => SiteSettingsVM.DefaultDocumentRepository.regionEndpoint));
            // The Save on this row sends the whole DefaultDocumentRepository, which includes the
            // ID, folder, bucket, key ID and region fields above. The access key is not part of
            // that call.
            AddFormRow(builder, 8, "Server Encryption Method", "method", "col-8", content =>
                AddDropDownList(content, 0, "method", SSEMethods, SiteSettingsVM.DefaultDocumentRepository.ServerEncryptionMethod,
                    value => SiteSettingsVM.DefaultDocumentRepository.ServerEncryptionMethod = value, () => SiteSettingsVM.DefaultDocumentRepository.ServerEncryptionMethod),
                SaveDocumentRepositoryChanges);
            builder.CloseElement();
        }

        /// <summary>
        /// A fixed 1000px modal. Its title-bar Close action and its Cancel button both only hide
        /// the window, and NewAWSApiAccessKey keeps whatever was typed.
        /// </summary>
        private void RenderApiAccessKeyWindow(RenderTreeBuilder builder, int sequence)
        {
            AddWindow(builder, sequence, "1000px", null, IsApiAccessKeyWindowVisible, value => IsApiAccessKeyWindowVisible = value,
                title => title.AddMarkupContent(0, "\r\n        Edit API Access Key\r\n      "),
                content =>
                {
                    AddFormRow(content, 0, "AWS API Access Key", null, "col-10", row =>
                        AddTextBox(row, 0, "AWS API Access Key", NewAWSApiAccessKey, value => NewAWSApiAccessKey = value, () => NewAWSApiAccessKey, "Enter new Access Key"));
                    AddActionRow(content, 1, "row form-group", buttons =>
                    {
                        // Enabled is recomputed on each render, so Save stays disabled until the
                        // text box has written a non-empty value back into NewAWSApiAccessKey.
                        AddButton(buttons, 0, "Save", () =>
                        {
                            // SaveApiAccessKey is async void, so this call returns at its first
                            // await and the window closes without waiting for the server.
                            SaveApiAccessKey();
                            IsApiAccessKeyWindowVisible = false;
                        }, enabled: !string.IsNullOrEmpty(NewAWSApiAccessKey));
                        buttons.AddMarkupContent(1, "\r\n");
                        AddButton(buttons, 2, "Cancel", () => IsApiAccessKeyWindowVisible = false);
                    });
                },
                () => IsApiAccessKeyWindowVisible = false);
        }

        private void RenderUpdateWindow(RenderTreeBuilder builder, int sequence)
        {
            // No onClose is passed, so the window has no title-bar close action. Only its Save and
            // Cancel buttons close it.
            AddWindow(builder, sequence, "60%", null, IsUpdateWindowVisible, value => IsUpdateWindowVisible = value,
                title => title.AddMarkupContent(0, "\r\n        Update and Propagate To All Channels\r\n      "),
                content =>
                {
                    AddFormRow(content, 0, "AWS API Access ID", null, "col-10", row =>
                        AddTextBox(row, 0, "AWS API Access ID", NewAPIID, value => NewAPIID = value, () => NewAPIID, "Enter new API Access ID"));
                    AddFormRow(content, 1, "AWS API Access Key", null, "col-10", row =>
                        AddTextBox(row, 0, "AWS API Access Key", NewAPIKey, value => NewAPIKey = value, () => NewAPIKey, "Enter new API Access Key"));
                    AddActionRow(content, 2, "row form-group", buttons =>
                    {
                        AddButton(buttons, 0, "Save", () =>
                        {
                            // SaveS3Keys returns at its first await. The next two lines then swap
                            // this window for the status window, which shows "Updating..." until
                            // SaveS3Keys sets statusLoaded.
                            SaveS3Keys();
                            IsUpdateWindowVisible = false;
                            IsStatusWindowVisible = true;
                        });
                        buttons.AddMarkupContent(1, "\r\n");
                        AddButton(buttons, 2, "Cancel", () =>
                        {
                            IsUpdateWindowVisible = false;
                            IsStatusWindowVisible = false;
                        });
                    });
                },
                null);
        }

        /// <summary>
        /// The height is fixed at 600px here, unlike the other windows, which size to their
        /// content.
        /// </summary>
        private void RenderEULAWindow(RenderTreeBuilder builder, int sequence)
        {
            AddWindow(builder, sequence, "60%", "600px", IsEULAContentDialogVisible, value => IsEULAContentDialogVisible = value,
                title =>
                {
                    // The title is built at render time, so it reads "Edit EULA" or "View EULA" to
                    // match the current mode.
                    title.AddContent(0, EditEULA ? "Edit " : "View ");
                    title.AddMarkupContent(1, " EULA\r\n      ");
                },
                content =>
                {
                    if (EditEULA)
                    {
                        // AutoSize is off and the editTextAreaContent class fixes the area at
                        // 450px, so long agreements scroll inside it.
                        AddTextArea(content, 0, "EULA", EULATextAreaContent, value => EULATextAreaContent = value, () => EULATextAreaContent, false, "editTextAreaContent");
                    }
                    else
                    {
                        // The view branch uses sequences 1 to 3 and the edit branch uses 0, so
                        // switching modes never reuses a frame number.
                        content.OpenElement(1, "div");
                        content.AddAttribute(2, "class", "viewTextAreaContent");
                        // Casting to MarkupString makes Blazor insert the stored EULA as HTML
                        // instead of encoding it as text.
                        content.AddContent(3, (MarkupString)SiteSettingsVM.DefaultChannelSettings.EULAContent);
                        content.CloseElement();
                    }
                    AddActionRow(content, 4, "row form-group mt-3", buttons =>
                    {
                        if (EditEULA)
                        {
                            // Save exists only in edit mode. It writes the working copy through
                            // UpdateEULAContent and then hides the window.
                            AddButton(buttons, 0, "Save", () =>
                            {
                                UpdateEULAContent();
                                IsEULAContentDialogVisible = false;
                            }, cssClass: "marginRight");
                        }
                        AddButton(buttons, 1, EditEULA ? "Cancel" : "Close", () => IsEULAContentDialogVisible = false);
                    });
                },
                () => IsEULAContentDialogVisible = false);
        }

        /// <summary>
        /// No title and no close action are given, so the Close button under the message is the
        /// only way out.
        /// </summary>
        private void RenderStatusWindow(RenderTreeBuilder builder, int sequence)
        {
            AddWindow(builder, sequence, "20%", null, IsStatusWindowVisible, value => IsStatusWindowVisible = value,
                null,
                content =>
                {
                    // When statusLoaded is true, StatusMessage holds the success or failure text
                    // set by SaveS3Keys.
                    if (statusLoaded)
                    {
                        content.OpenElement(0, "div");
                        content.AddAttribute(1, "style", "text-align: center;");
                        content.AddContent(2, StatusMessage);
                        content.CloseElement();
                    }
                    else
                    {
                        content.AddMarkupContent(3, "<div style=\"text-align:center\"><label style=\"display:inline-block;vertical-align:middle\">Updating...</label></div>");
                    }
                    AddActionRow(content, 4, "row form-group", buttons =>
                    {
                        buttons.OpenElement(0, "div");
                        buttons.AddAttribute(1, "style", "text-align: center; padding-top: 20px;");
                        AddButton(buttons, 2, "Close", () => IsStatusWindowVisible = false);
                        buttons.CloseElement();
                    });
                },
                null);
        }

        /// <summary>
        /// The region restarts numbering inside it, so every tab can use the same 0 to 2 slots
        /// while the caller's sequence keeps the tabs apart.
        /// </summary>
        private static void AddTab(RenderTreeBuilder builder, int sequence, string title, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TabStripTab>(0);
            builder.AddAttribute(1, "Title", title);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one Bootstrap row with a col-2 label, the content in columnClass, and, when
        /// saveAction is given, a col-2 Save button. For example, col-10 with no save gives 2 + 10
        /// = 12, and col-8 with a save gives 2 + 8 + 2 = 12.
        /// </summary>
        private void AddFormRow(RenderTreeBuilder builder, int sequence, string label, string labelFor, string columnClass, RenderFragment content, Action saveAction = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row form-group");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-2");
            builder.OpenElement(4, "label");
            // The for attribute is written only when labelFor is given. It is meant to equal the
            // Id passed to the matching input, as with "port" and "headerHeight".
            if (labelFor != null)
            {
                builder.AddAttribute(5, "for", labelFor);
            }
            builder.AddContent(6, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", columnClass);
            // Adding the fragment as content makes it run in its own child builder, so the
            // callers' lambdas number their frames from 0.
            builder.AddContent(9, content);
            builder.CloseElement();
            if (saveAction != null)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "col-2");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "buttonContainer");
                AddButton(builder, 14, "Save", saveAction, FontIcon.Save);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// A full-width row holding one right-aligned Save button, used by tabs whose fields are
        /// saved together.
        /// </summary>
        private void AddSaveFooter(RenderTreeBuilder builder, int sequence, Action saveAction)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12");
            builder.AddAttribute(2, "style", "padding-right: 0; padding-bottom: 5px");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "buttonContainer");
            AddButton(builder, 5, "Save", saveAction, FontIcon.Save);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps a button fragment in a full-width column inside a row. rowClass lets the EULA
        /// window add extra top margin.
        /// </summary>
        private static void AddActionRow(RenderTreeBuilder builder, int sequence, string rowClass, RenderFragment buttons)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", rowClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-12");
            builder.AddContent(4, buttons);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Icon and Class are added only when they differ from the defaults, so the component's own
        /// defaults apply otherwise. Enabled is passed on every render, as a component keeps a
        /// parameter's last value when a render leaves it out. The sequence slots stay fixed
        /// whether or not an attribute is written.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int sequence, string text, Action onClick, object icon = null, string cssClass = null, bool enabled = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikButton>(0);
            if (icon != null)
            {
                builder.AddAttribute(1, "Icon", icon);
            }
            builder.AddAttribute(2, "Enabled", enabled);
            builder.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            if (cssClass != null)
            {
                builder.AddAttribute(4, "Class", cssClass);
            }
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddTextBox(RenderTreeBuilder builder, int sequence, string title, string value, Action<string> setValue, Expression<Func<string>> valueExpression, string placeholder = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikTextBox>(0);
            builder.AddAttribute(1, "Width", "100%");
            if (placeholder != null)
            {
                builder.AddAttribute(2, "Placeholder", placeholder);
            }
            builder.AddAttribute(3, "Title", title);
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// AutoSize and Class are added only when requested, so the component's own defaults apply
        /// otherwise. Their sequence slots stay reserved either way.
        /// </summary>
        private void AddTextArea(RenderTreeBuilder builder, int sequence, string title, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool autoSize, string cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikTextArea>(0);
            builder.AddAttribute(1, "Width", "100%");
            if (autoSize)
            {
                builder.AddAttribute(2, "AutoSize", true);
            }
            if (cssClass != null)
            {
                builder.AddAttribute(3, "Class", cssClass);
            }
            builder.AddAttribute(4, "Title", title);
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds an int field. Arrows is written only to switch arrows off, so the component's
        /// default applies whenever the argument is true.
        /// </summary>
        private void AddNumericTextBox(RenderTreeBuilder builder, int sequence, string id, int value, Action<int> setValue, Expression<Func<int>> valueExpression, bool arrows = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikNumericTextBox<int>>(0);
            builder.AddAttribute(1, "Id", id);
            if (!arrows)
            {
                builder.AddAttribute(2, "Arrows", false);
            }
            builder.AddAttribute(3, "Width", "100%");
            builder.AddAttribute(4, "Value", value);
            builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<int>(this, setValue));
            builder.AddAttribute(6, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The dictionary is enumerated as KeyValuePair items. TextField "Key" shows the enum name
        /// and ValueField "Value" binds the enum value, so the selection reaches the model as the
        /// enum itself.
        /// </summary>
        private void AddDropDownList<TValue>(RenderTreeBuilder builder, int sequence, string id, Dictionary<string, TValue> data, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikDropDownList<KeyValuePair<string, TValue>, TValue>>(0);
            builder.AddAttribute(1, "Width", "300px");
            builder.AddAttribute(2, "Id", id);
            builder.AddAttribute(3, "Data", data);
            builder.AddAttribute(4, "TextField", "Key");
            builder.AddAttribute(5, "ValueField", "Value");
            builder.AddAttribute(6, "Value", value);
            builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(8, "ValueExpression", valueExpression);
            builder.AddAttribute(9, "DropDownListSettings", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListPopupSettings>(0);
                // An auto height lets the popup fit its item count instead of scrolling at a fixed
                // height.
                settings.AddAttribute(1, "Height", "auto");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Every window is modal. VisibleChanged writes any visibility change the window makes back
        /// into the caller's flag, and the close action is added only when onClose is given.
        /// </summary>
        private void AddWindow(RenderTreeBuilder builder, int sequence, string width, string height, bool visible, Action<bool> setVisible, RenderFragment title, RenderFragment content, Action onClose)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TelerikWindow>(0);
            builder.AddAttribute(1, "Width", width);
            if (height != null)
            {
                builder.AddAttribute(2, "Height", height);
            }
            builder.AddAttribute(3, "Modal", true);
            builder.AddAttribute(4, "Visible", visible);
            builder.AddAttribute(5, "VisibleChanged", EventCallback.Factory.Create<bool>(this, setVisible));
            if (title != null)
            {
                builder.AddAttribute(6, "WindowTitle", title);
            }
            builder.AddAttribute(7, "WindowContent", content);
            if (onClose != null)
            {
                builder.AddAttribute(8, "WindowActions", (RenderFragment)(actions =>
                {
                    actions.OpenComponent<WindowAction>(0);
                    actions.AddAttribute(1, "Name", "Close");
                    actions.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClose));
                    actions.CloseComponent();
                }));
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Loads the settings, wraps them in the view model, derives the port string and the masked
        /// key, fills both enum lookups, and clears IsLoading last, so the first full render finds
        /// everything in place.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                var settingsDto = await APIClient.Admin_GetSiteSettings();
                SiteSettingsVM = new SiteSettingsViewModel(settingsDto);
                PortNumber = SiteSettingsVM.EmailSettings.Port.ToString();
                AWSApiAccessKey = GenerateRandomAsterisks();
            }
            catch (System.Exception ex)
            {
                // The exception leaves OnInitializedAsync here, so the enum lookups are not filled
                // and IsLoading stays true.
                throw ex;
            }
            // Each enum value is keyed by its name, so the drop-down shows names and, for example,
            // selecting an entry stores the enum value that produced that name.
            Enum.GetValues(typeof(RegionEndpointDto)).Cast<RegionEndpointDto>().ToList().ForEach(x =>
            {
                RegionEndPoints.Add(x.ToString(), x);
            });
            Enum.GetValues(typeof(SSEMethodDto)).Cast<SSEMethodDto>().ToList().ForEach(x =>
            {
                SSEMethods.Add(x.ToString(), x);
            });
            IsLoading = false;
        }
        /// <summary>
        /// Runs after every render, not only the first, so elements added by later renders, such as
        /// newly opened windows, are passed through the script too.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await JsInterop.InvokeVoidAsync("SiteSettingsAriaAttributes");
        }

        /// <summary>
        /// Only opens the window. The entered key is sent later by SaveApiAccessKey.
        /// </summary>
        public void EditApiAccessKey()
        {
            IsApiAccessKeyWindowVisible = true;
        }

        /// <summary>
        /// Only opens the window. The entered ID and key are sent later by SaveS3Keys.
        /// </summary>
        public void UpdateS3Keys()
        {
            IsUpdateWindowVisible = true;
        }
        /// <summary>
        /// Sends the new ID and key in one request. On success it also sends the key again alone
        /// through SaveApiAccessKey. In both outcomes it clears the inputs and shows the status
        /// window.
        /// </summary>
        private async void SaveS3Keys()
        {

            try
            {
                var updateKeysRequest = new UpdateApiKeysRequest
                {
                    ApiId = NewAPIID,
                    ApiKey = NewAPIKey
                };
                await APIClient.Admin_UpdateS3Keys(updateKeysRequest);
                IsSuccessful = true;
            }
            catch (Exception)
            {
                IsSuccessful = false;
                // The failure message is set here. On success the message is set below, after the
                // flag is checked.
                StatusMessage = "Could not update API Id and Keys";

            }

            // On success the view model takes the new ID, and the new key is copied into
            // NewAWSApiAccessKey because SaveApiAccessKey reads only that field.
            if (IsSuccessful == true)
            {
                SiteSettingsVM.DefaultDocumentRepository.ApiAccessId = NewAPIID;
                NewAWSApiAccessKey = NewAPIKey;
                StatusMessage = "API Id and Keys have been successfully updated for all channels";
                SaveApiAccessKey();
            }
            // Cleared in both outcomes, so the Update window opens empty next time.
            NewAPIID = string.Empty;
            NewAPIKey = string.Empty;
            // Raised before StateHasChanged requests a render of the status text, and lowered
            // again right after, ready for the next save.
            statusLoaded = true;
            StateHasChanged();
            IsStatusWindowVisible = true;
            statusLoaded = false;

        }

        /// <summary>
        /// Sends a request with only ApiKey set and ApiId left at its default. NewAWSApiAccessKey
        /// is cleared only after the call completes without throwing.
        /// </summary>
        private async void SaveApiAccessKey()
        {
            var updateKeysRequest = new UpdateApiKeysRequest
            {
                ApiKey = NewAWSApiAccessKey
            };
            await APIClient.Admin_UpdateS3Keys(updateKeysRequest);
            NewAWSApiAccessKey = string.Empty;

        }

        /// <summary>
        /// Sends the whole document repository object as it stands in the view model, including
        /// edits that were never saved separately.
        /// </summary>
        private async void SaveDocumentRepositoryChanges()
        {
            await APIClient.Admin_UpdateDocumentRepository(SiteSettingsVM.DefaultDocumentRepository);
        }

        /// <summary>
        /// Copies the edited name into the reused NameRequest and sends only that.
        /// </summary>
        public async void SaveSiteName()
        {
            NameRequest.SiteName = SiteSettingsVM.SiteName;
            await APIClient.Admin_UpdateSiteName(NameRequest);
        }

        /// <summary>
        /// Only GlobalStyle is sent. The EULA in DefaultChannelSettings is stored through
        /// UpdateEULAContent.
        /// </summary>
        public async void SaveChannelDefaults()
        {
            await APIClient.Admin_UpdateSiteSettings(SiteSettingsVM.DefaultChannelSettings.GlobalStyle);
        }

        /// <summary>
        /// Sends the EmailSettings object held by the view model, whose values the bound inputs
        /// have already updated.
        /// </summary>
        public async void SaveEmailSettings()
        {
            await APIClient.Admin_UpdateEmailSettings(SiteSettingsVM.EmailSettings);
        }

        /// <summary>
        /// The hashes of the edited and stored text are compared. The view model takes the edited
        /// text only when they differ, while EULARequest always carries it and is sent in both cases.
        /// </summary>
        private async void UpdateEULAContent()
        {
            EULARequest.EULAContent = EULATextAreaContent;
            if (CryptoHelper.GenerateSHA256Hash(EULATextAreaContent) != CryptoHelper.GenerateSHA256Hash(SiteSettingsVM.DefaultChannelSettings.EULAContent))
            {
                SiteSettingsVM.DefaultChannelSettings.EULAContent = EULARequest.EULAContent;
            }
            await APIClient.Admin_UpdateEULASettings(EULARequest);
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so the length is 1 to 39. For example, a draw of
        /// 12 gives "************", and the number of asterisks bears no relation to the stored
        /// key.
        /// </summary>
        private static string GenerateRandomAsterisks()
        {
            Random random = new Random();
            int length = random.Next(1, 40);
            return new string('*', length);
        }


        /// <summary>
        /// The active tab index is not used. The handler only runs the same script as
        /// OnAfterRenderAsync, once for each tab change.
        /// </summary>
        private async Task SettingsTabHandler()
        {
            await JsInterop.InvokeVoidAsync("SiteSettingsAriaAttributes");
        }

    }
}
