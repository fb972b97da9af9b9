/*
 * Covers the demo channel's public firm pages: firm registration, joining a firm by link code, and
 * the anonymous submittal status check. One test also checks that an unedited channel publish
 * keeps the registration form's attributes. Each test opens pages through Open and reads Store to
 * confirm what a page wrote. SignIn waits until the address has left the login page. A sign-in
 * made before a later Open is expected to carry over to the App that Open renders.
 */
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    public class FirmTests : PortalTest
    {
        /// <summary>
        /// Id of the channel firm that the link code joins.
        /// </summary>
        private const string ChannelFirmId = "64a1f0c2b3d4e5f6000f0001";
        /// <summary>
        /// The link code used both in the address and typed into the page.
        /// </summary>
        private const string LinkCode = "JOIN-BLC-2026";

        /// <summary>
        /// Fills the registration form, the company name only when given, and the required attributes.
        /// </summary>
        private IRenderedComponent<App> FillFirmRegistration(string companyName)
        {
            var app = Open("demo/FirmRegistration");
            app.WaitForElement("#email");
            app.Find("#email").Change("pat@newfirm.test");
            app.Find("#firstname").Change("Pat");
            app.Find("#lastname").Change("Lee");
            // The phone number is typed as bare digits; tests later find the stored request by it.
            app.Find("input.k-maskedtextbox").Change("5551234567");
            if (companyName != null)
            {
                app.Find("#companyname").Change(companyName);
            }
            app.Find("#companyaddress").Change("12 Main St");
            app.Find("#companycity").Change("Springfield");
            // State is chosen by option value 4; the stored request holds CA.
            app.Find("#companystate").Change("4");
            app.Find("#companyzip").Change("62701");
            // License number and employee count are stored as firm attribute values, not as fields
            // of the request.
            app.Find("#licensenumber").Change("LIC-9981");
            app.Find("#employeecount").Change("12");
            return app;
        }

        private IRenderedComponent<App> SignIn(string email, string login = "demo/login")
        {
            var app = Open(login);
            app.WaitForElement("#email").Change(email);
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.DoesNotContain("/login", CurrentUri));
            return app;
        }

        [Fact]
        public void FirmRegistrationIsStoredForTheChannelOwner()
        {
            var app = FillFirmRegistration("New Firm LLC");
            app.Find(".k-form-buttons button").Click();

            app.WaitForAssertion(() => Assert.Equal("Your request has been submitted!", app.Find("h5").TextContent));
            // The request is found by phone number, since its id is generated.
            var request = Store.FirmRegistrationRequests.Single(r => r.PhoneNumber == "5551234567");
            Assert.Equal((ChannelId, "New Firm LLC", "CA", "5551234567"), (request.ChannelId, request.RequestedCompanyName, request.CompanyState, request.PhoneNumber));
            Assert.Equal("LIC-9981", request.FirmAttributeValues.Single(a => a.Name == "LicenseNumber").Value);
            Assert.Equal("12", request.FirmAttributeValues.Single(a => a.Name == "EmployeeCount").Value);
            // An attribute left blank is stored as an empty string, not left out.
            Assert.Equal(string.Empty, request.FirmAttributeValues.Single(a => a.Name == "Website").Value);
            Assert.False(string.IsNullOrEmpty(request.Id));
        }

        [Fact]
        public void RegistrationKeepsItsAttributesAfterAnUneditedPublish()
        {
            var app = SignIn("admin@demo.test", "admin/login");
            Navigation.NavigateTo("admin/channelConfiguration/" + ChannelId);
            // Publishing with no edits must take the active version from 1 to 2.
            app.WaitForAssertion(() => app.Find("#publish-channel").Click());
            app.WaitForAssertion(() => Assert.Equal(2, Store.Channel(ChannelId).Style.ActiveVersion));

            var form = Open("demo/FirmRegistration");
            // The labels from licensenumber on are the attribute fields, which must still be these
            // four, in order, after the publish.
            form.WaitForAssertion(() => Assert.Equal(new[] { "licensenumber", "employeecount", "website", "insuranceexpiration" },
                form.FindAll("label[for]").Select(l => l.GetAttribute("for")).SkipWhile(f => f != "licensenumber")));
        }

        [Fact]
        public void FirmRegistrationWithoutACompanyNameIsRefused()
        {
            var app = FillFirmRegistration(null);
            app.Find(".k-form-buttons button").Click();

            app.WaitForAssertion(() => Assert.Equal("There was an issue processing your request", app.Find("h5").TextContent));
            // No request with this phone number may be stored.
            Assert.DoesNotContain(Store.FirmRegistrationRequests, r => r.PhoneNumber == "5551234567");
        }

        [Fact]
        public void LinkInTheAddressJoinsTheTokensUserAndSendsThemToSignIn()
        {
            var app = Open("demo/firmlink?token=" + LinkCode);

            app.WaitForAssertion(() => Assert.Equal("You have successfully joined Bright Lighting Co.!", app.Find("h1").TextContent));
            // The token's own user is joined without anyone signing in.
            var joiner = Store.UserByEmail("joiner@demo.test").Channels.Single(c => c.ChannelId == ChannelId);
            Assert.Equal(ChannelFirmId, joiner.Firms.Single().ChannelFirmId);
            // Within six seconds the page sends the user to sign in, with a returnUrl to the
            // wizard for the joined firm.
            app.WaitForAssertion(() => Assert.EndsWith($"/demo/Login?returnUrl=demo/projectbuilderv2?UseFirmId={ChannelFirmId}", CurrentUri), TimeSpan.FromSeconds(6));
        }

        [Fact]
        public void TypedCodesAreCheckedAndASecondUseSaysAlreadyLinked()
        {
            var app = Open("demo/firmlink");
            app.WaitForElement(".k-textbox input");
            app.Find(".k-textbox input").Change("NO-SUCH-CODE");
            app.Find("button").Click();
            // An unknown code is refused on the same page, and the real one is then typed into the
            // same box.
            app.WaitForAssertion(() => Assert.Contains("Invalid link code provided.", app.Markup));

            app.Find(".k-textbox input").Change(LinkCode);
            app.Find("button").Click();
            app.WaitForAssertion(() => Assert.Contains("You have successfully joined Bright Lighting Co.!", app.Markup));
            app.WaitForAssertion(() => Assert.Contains("/demo/Login?returnUrl=", CurrentUri), TimeSpan.FromSeconds(6));

            // A new App opens the link again; the user already holds the firm, so it is not added
            // a second time.
            var again = Open("demo/firmlink?token=" + LinkCode);
            again.WaitForAssertion(() => Assert.Equal("You have already been linked!", again.Find("h1").TextContent));
            Assert.Single(Store.UserByEmail("joiner@demo.test").Channels.Single(c => c.ChannelId == ChannelId).Firms);
        }

        [Fact]
        public void SomeoneElseSignedInMayNotUseTheCode()
        {
            // Another account is signed in first, so the token's user is not the one using it.
            SignIn("checker@demo.test");

            var app = Open("demo/firmlink?token=" + LinkCode);

            app.WaitForAssertion(() => Assert.Contains("You do not have permission to perform this action.", app.Markup));
            // The token's user must still belong to no firm.
            Assert.Empty(Store.UserByEmail("joiner@demo.test").Channels.Single().Firms);
        }

        [Fact]
        public void StatusCheckShowsTheSubmittalsStatusAndDate()
        {
            var app = Open("demo/SubmittalStatusCheck");
            app.WaitForElement("input[title='Application Number']");
            app.Find("input[title='Application Number']").Change("BLC-1001");
            app.Find("form").Submit();

            app.WaitForAssertion(() => Assert.Equal("Application: BLC-1001", app.Find(".k-card-title").TextContent));
            var values = app.FindAll(".k-card-subtitle").Select(e => e.TextContent).ToList();
            // The date is shown in local time with the default ToString format, so the expected
            // value is converted the same way.
            Assert.Equal(new[] { "Submitted", new DateTime(2026, 10, 12, 16, 30, 0, DateTimeKind.Utc).ToLocalTime().ToString() }, values);
        }

        [Fact]
        public void StatusCheckFromALinkMarksADraftAndAnUnknownNumberIsNotFound()
        {
            var app = Open("demo/SubmittalStatusCheck?SubmittalNumber=BLC-1002");
            // A draft shows Not yet submitted in place of a date.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Draft", "Not yet submitted" }, app.FindAll(".k-card-subtitle").Select(e => e.TextContent)));

            app.Find("input[title='Application Number']").Change("BLC-9999");
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.Equal("No record found for number: BLC-9999", app.Find("label[style='color:red']").TextContent));
            // An unknown number shows only the error label and no card.
            Assert.Empty(app.FindAll(".k-card"));
        }
    }
}
