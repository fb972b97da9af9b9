/*
 * Drives a draft's project summary through signing, accepting the terms and submitting, and a
 * submitted project's details page with a document download. The constructor installs Pen as
 * IJSRuntime. Pen answers the signature pad's toDataURL with a fixed image so signing needs no
 * drawing, records DownloadDocument arguments, and passes every other call to the test browser.
 * OpenAs signs in with a returnUrl so the client lands on the page under test, and Sign opens the
 * pad, raises its change and saves. Tests check the rendered page and the Store records; two of
 * them change the store first to provoke a refusal.
 */
using System.Net.Http.Headers;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Mobsites.Blazor;
using Newtonsoft.Json;
using PortalApi;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Api;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// Jobs J and K: a draft's summary (terms, signature, submission) and a submittal's details.
    /// </summary>
    public class SubmittalTests : PortalTest
    {
        /// <summary>
        /// Pen returns this data URL for the pad, and tests compare the stored ApplicantSignature
        /// and the embed's src against it.
        /// </summary>
        private const string Signature = "data:image/png;base64,c2lnbmVk";
        private const string Draft = "64a1f0c2b3d4e5f6000a0002";
        private const string Submitted = "64a1f0c2b3d4e5f6000a0001";
        /// <summary>
        /// Holds the arguments of each DownloadDocument call: index 0 is used as the bearer token
        /// and index 1 as the URL.
        /// </summary>
        private readonly List<object[]> downloads = new List<object[]>();

        public SubmittalTests()
        {
            // Registered before any render; as the later IJSRuntime registration, it is the one
            // components receive.
            Services.AddSingleton<IJSRuntime>(new Pen(this));
        }

        /// <summary>
        /// The test's browser, with something drawn on the signature pad, keeping each download's arguments.
        /// </summary>
        private class Pen(SubmittalTests test) : IJSRuntime
        {
            public ValueTask<T> InvokeAsync<T>(string identifier, object[] args) => InvokeAsync<T>(identifier, default, args);

            public ValueTask<T> InvokeAsync<T>(string identifier, CancellationToken token, object[] args)
            {
                if (identifier == "DownloadDocument")
                {
                    test.downloads.Add(args);
                }
                // Casting through object lets the string be returned as T; a caller asking for any
                // type other than string gets an InvalidCastException.
                return identifier == "mobsitesSignaturePad.toDataURL" ? ValueTask.FromResult((T)(object)Signature) : test.Browser.InvokeAsync<T>(identifier, token, args);
            }
        }

        private IRenderedComponent<App> OpenAs(string email, string page)
        {
            // The target page is escaped into returnUrl so the client opens it once sign-in
            // succeeds.
            var app = Open("demo/login?returnUrl=" + Uri.EscapeDataString(page));
            app.WaitForElement("#email");
            app.Find("#email").Change(email);
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            return app;
        }

        private SubmittalRecord Record(string id) => Store.Submittals.Single(s => s.Submittal.Id == id);

        private static void Click(IRenderedComponent<App> app, string text) => app.FindAll("button").Single(b => b.TextContent.Trim() == text).Click();

        /// <summary>
        /// The text of the label after the one that reads <paramref name="label"/>.
        /// </summary>
        private static string Value(IRenderedComponent<App> app, string label)
        {
            var labels = app.FindAll("label").Select(l => l.TextContent.Trim()).ToList();
            // With no match, IndexOf gives -1 and the first label's text comes back; a match on
            // the last label throws.
            return labels[labels.IndexOf(label) + 1];
        }

        private static void Sign(IRenderedComponent<App> app)
        {
            app.WaitForElement("#section-submit-button");
            Click(app, "Sign Agreement");
            // app.InvokeAsync runs SignatureChanged on the renderer's dispatcher, as a real pad
            // event would, and Wait blocks until it has finished.
            app.InvokeAsync(() => app.FindComponent<SignaturePad>().Instance.SignatureChanged()).Wait();
            Click(app, "Save");
            app.WaitForElement($"embed[src='{Signature}']");
        }

        [Fact]
        public void SignedSummaryIsNotSubmittedUntilTheTermsAreAccepted()
        {
            var app = OpenAs("owner@demo.test", "/demo/projectsummary/" + Draft);
            Sign(app);

            // The signature shows before its save is answered: the store is polled.
            SpinWait.SpinUntil(() => Record(Draft).Submittal.ApplicantSignature == Signature, TimeSpan.FromSeconds(30));
            Assert.Equal(Signature, Record(Draft).Submittal.ApplicantSignature);
            // Submit stays disabled while the terms checkbox is unticked, and the record remains a
            // Draft.
            Assert.True(app.FindAll("button").Single(b => b.TextContent == "Submit").HasAttribute("disabled"));
            Assert.Equal("Draft", Record(Draft).Status);
        }

        [Fact]
        public void AcceptedAndSignedSummaryIsSubmitted()
        {
            var app = OpenAs("owner@demo.test", "/demo/projectsummary/" + Draft);
            // Waiting for the project contact field makes sure the summary has loaded before
            // signing.
            app.WaitForAssertion(() => Assert.Equal("Sam Ortiz", Value(app, "Project Contact")));
            Sign(app);
            app.Find("#acceptCheckBox").Change(true);
            Click(app, "Submit");

            app.WaitForAssertion(() => Assert.Contains("Your project has been submitted.", app.Find(".k-window").TextContent));
            var stored = Record(Draft);
            Assert.Equal(("Submitted", true, Signature), (stored.Status, stored.Submittal.TermsAndConditionsAgreement, stored.Submittal.ApplicantSignature));
            // A submitted date within the last minute shows that it was set by this submission.
            Assert.True(stored.Submittal.SubmittedDate > DateTime.UtcNow.AddMinutes(-1));
        }

        [Fact]
        public void SubmittingWhatIsNoLongerEditableIsRefused()
        {
            var app = OpenAs("owner@demo.test", "/demo/projectsummary/" + Draft);
            Sign(app);
            app.Find("#acceptCheckBox").Change(true);
            // The status is changed in the store after the page has loaded, so only the server's
            // check can refuse the submission.
            Record(Draft).Status = "Approved";
            Click(app, "Submit");

            app.WaitForAssertion(() => Assert.Contains("An error occurred while submitting project.", app.Markup));
            // A refused submission leaves both the status and the unset default SubmittedDate
            // unchanged.
            Assert.Equal(("Approved", default(DateTime)), (Record(Draft).Status, Record(Draft).Submittal.SubmittedDate));
        }

        [Fact]
        public void GuestIsSignedOutWhenLeavingTheSubmittedSummary()
        {
            var app = Open("demo/guestlogin");
            app.WaitForElement("#guest-login-form");
            app.Find("#email").Change("visitor@example.test");
            app.Find("#guest-login-form form").Submit();
            app.WaitForElement(".eula-window #acceptCheckBox").Change(true);
            app.WaitForAssertion(() => Assert.EndsWith("/projectbuilderv2", CurrentUri));
            // The JSON round trip with ApiClient.JsonSettings makes a separate copy of the draft,
            // so the edits below leave the Draft record untouched.
            var copy = JsonConvert.DeserializeObject<SubmittalDto>(JsonConvert.SerializeObject(Record(Draft).Submittal, ApiClient.JsonSettings), ApiClient.JsonSettings);
            (copy.Id, copy.Number, copy.GuestId, copy.ApplicantSignature) = (Store.NewId(), "G-1", "visitor@example.test", Signature);
            // The record belongs to the guest user created by the guest sign-in, and it is added
            // last, which the navigation and the final check rely on.
            Store.Submittals.Add(new SubmittalRecord { ChannelId = ChannelId, ChannelUserId = Store.Users.Single(u => u.IsGuest).Id, Status = "Draft", Submittal = copy });

            Navigation.NavigateTo("demo/projectsummary/" + Store.Submittals.Last().Submittal.Id);
            // The copy already carries a signature, so only the terms need accepting.
            app.WaitForElement("#acceptCheckBox").Change(true);
            Click(app, "Submit");
            app.WaitForAssertion(() => Assert.Contains("Application Submitted", app.Markup));
            Click(app, "Exit");

            // Exit signs the guest out: the route returns to guestlogin and the token key is gone.
            app.WaitForAssertion(() => Assert.EndsWith("/demo/guestlogin", CurrentUri));
            Assert.False(Browser.LocalStorage.ContainsKey(AuthService.LOCAL_STORAGE_AUTH_TOKEN));
            Assert.Equal("Submitted", Store.Submittals.Last().Status);
        }

        [Fact]
        public void DetailsShowTheStoredSubmittalAndADownloadReturnsTheStoredBytes()
        {
            var app = OpenAs("owner@demo.test", "/demo/submittals/" + Submitted);

            app.WaitForAssertion(() => Assert.Equal("BLC-1001", Value(app, "Submittal Number:")));
            Assert.Equal(("Submitted", "12,000 kWh"), (Value(app, "Status:"), Value(app, "Annual Energy Savings:")));
            // The date is formatted as MM/dd/yyyy with the current culture's separator, matching
            // how the page shows it.
            Assert.Equal(("Bright Lighting Co. crew 2", new DateTime(2026, 2, 5).ToString("MM/dd/yyyy")), (Value(app, "Installer:"), Value(app, "Installation Date:")));
            app.FindAll("span.btn-link").Single(s => s.TextContent.Trim() == "Invoice BLC-1001.pdf").Click();

            app.WaitForAssertion(() => Assert.Single(downloads));
            var download = downloads.Single();
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", (string)download[0]);
            // Fetches the download URL with the captured bearer token; the bytes must equal the
            // stored document's data.
            var bytes = http.GetByteArrayAsync((string)download[1]).Result;
            Assert.Equal(Store.Documents.Single(d => d.Name == "Invoice BLC-1001.pdf").Data, bytes);
        }

        [Fact]
        public void DetailsOfAnotherFirmsSubmittalAreRefused()
        {
            // Giving the record another firm's id before opening it puts the owner outside that
            // firm.
            Record(Submitted).ChannelFirmId = "64a1f0c2b3d4e5f6000f0101";
            var app = OpenAs("owner@demo.test", "/demo/submittals/" + Submitted);

            app.WaitForAssertion(() => Assert.Contains("Unable to locate channel context for submittal or you do not have permission to view it.", app.Markup));
            // The refusal must not show the project's name anywhere in the page.
            Assert.DoesNotContain("Warehouse LED retrofit", app.Markup);
        }
    }
}
