/*
 * Runs the password-reset and invitation sign-up flows end to end by rendering the client App with
 * bUnit, filling its forms and checking the dialogs, URIs and markup that result. Each test also
 * reads the Store, always under a lock, before and after the UI steps to see the tokens and users
 * the flows created or left alone. Mailed links are simulated by reading the open reset token from
 * the Store and opening its URI through OpenLink, which disposes the rendered components first.
 * SignIn then drives the login form, so a single test can go from a reset or invitation to a
 * signed-in dashboard.
 */
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.User;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    public class AccountTests : PortalTest
    {
        /// <summary>
        /// The seed's open invitation to the firm "Bright Lighting Co.".
        /// </summary>
        private const string InvitationId = "64a1f0c2b3d4e5f6000c0001";
        private const string NewPassword = "Fresh-Pass-7";

        /// <summary>
        /// Navigates the app that is already rendered to the login page and submits it. It does not
        /// wait for the outcome, so callers follow it with their own WaitForAssertion.
        /// </summary>
        private void SignIn(IRenderedComponent<App> app, string email, string password)
        {
            Navigation.NavigateTo("demo/login");
            app.WaitForElement("#primary-login-form");
            app.Find("#email").Change(email);
            app.Find("#password").Change(password);
            app.Find("#primary-login-form form").Submit();
        }

        /// <summary>
        /// Opens a mailed link as a browser does: a fresh load of the app.
        /// </summary>
        private async Task<IRenderedComponent<App>> OpenLink(string relativeUri)
        {
            // The old app is disposed before the link is opened, so the link renders in a new App
            // instance instead of being navigated inside the old one.
            await DisposeComponentsAsync();
            return Open(relativeUri);
        }

        /// <summary>
        /// What the stand-in would have mailed: the open reset link of that user.
        /// </summary>
        private string ResetTokenOf(string email)
        {
            lock (Store)
            {
                // Single fails the test unless exactly one reset token exists for that address, so
                // each test requests a reset at most once per user.
                return Store.UserActionTokens.Single(t => t.Token.TokenType == UserActionTokenTypeDto.PasswordReset && t.Token.Username == email).Token.Id;
            }
        }

        private IRenderedComponent<App> RequestReset(string email)
        {
            var app = Open("demo/RequestPasswordReset");
            app.WaitForElement("#email").Change(email);
            app.Find("form").Submit();
            // The same "Request Sent!" title is expected whether or not the address exists; the
            // second test relies on this.
            app.WaitForAssertion(() => Assert.Contains("Request Sent!", app.Find(".k-window-title").TextContent));
            return app;
        }

        [Fact]
        public async Task ResetLinkSetsANewPasswordThatSignsIn()
        {
            RequestReset("member@demo.test");
            var app = await OpenLink($"demo/resetpassword/{ResetTokenOf("member@demo.test")}");
            app.WaitForAssertion(() => Assert.Contains("member@demo.test", app.Find("label.mb-3").TextContent));
            app.Find("#newpass").Change(NewPassword);
            app.Find("#confirmnewpass").Change(NewPassword);
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.Contains("Password Successfully Reset", app.Find(".k-window-title").TextContent));
            app.Find(".k-window-content button").Click();
            app.WaitForAssertion(() => Assert.EndsWith("/demo/Login", CurrentUri));

            // The base class's original Password must now be refused, which shows the reset
            // replaced it rather than adding a second password.
            SignIn(app, "member@demo.test", Password);
            app.WaitForAssertion(() => Assert.Contains("Email or password is incorrect.", app.Find(".alert-danger").TextContent));
            SignIn(app, "member@demo.test", NewPassword);
            app.WaitForAssertion(() => Assert.EndsWith("/demo/FirmDashboard", CurrentUri));
        }

        [Fact]
        public async Task UsedOrUnknownResetLinksAreRefusedAndUnknownEmailsGetNoLink()
        {
            RequestReset("builder@demo.test");
            var token = ResetTokenOf("builder@demo.test");

            // An unknown address gets the same answer, and no link is made.
            RequestReset("nobody@demo.test");
            lock (Store)
            {
                // Two requests leave exactly one reset token, the builder's, so the unknown
                // address created none.
                Assert.Single(Store.UserActionTokens, t => t.Token.TokenType == UserActionTokenTypeDto.PasswordReset);
            }

            // The first use goes through; the second and an unknown token are refused.
            var app = await OpenLink($"demo/resetpassword/{token}");
            app.WaitForElement("#newpass").Change(NewPassword);
            app.Find("#confirmnewpass").Change(NewPassword);
            app.Find("form").Submit();
            app.WaitForAssertion(() => Assert.Contains("Password Successfully Reset", app.Find(".k-window-title").TextContent));
            // The token that was already used and an id that was never issued must get the same
            // expired-link page and no password field.
            foreach (var used in new[] { token, "64a1f0c2b3d4e5f6ffffffff" })
            {
                app = await OpenLink($"demo/resetpassword/{used}");
                app.WaitForAssertion(() => Assert.Contains("Error: Invalid Token", app.Markup));
                Assert.Contains("The password reset link has expired.", app.Markup);
                Assert.Empty(app.FindAll("#newpass"));
            }
            lock (Store)
            {
                // The password is still the one set on the first use, so the refused attempts
                // changed nothing.
                Assert.Equal(NewPassword, Store.UserByEmail("builder@demo.test").Password);
            }
        }

        [Fact]
        public async Task MismatchedOrWeakPasswordsAreRefusedBeforeAnyRequest()
        {
            RequestReset("member@demo.test");
            var token = ResetTokenOf("member@demo.test");
            var app = await OpenLink($"demo/resetpassword/{token}");
            // Case one: the confirmation differs by one trailing character. Case two: the entries
            // match but are short. Both are expected to show the same mismatch message.
            foreach (var (password, confirmation) in new[] { (NewPassword, NewPassword + "x"), ("short1", "short1") })
            {
                app.WaitForElement("#newpass").Change(password);
                app.Find("#confirmnewpass").Change(confirmation);
                app.Find("form").Submit();
                app.WaitForAssertion(() => Assert.Contains("Please ensure passwords match", app.Markup));
            }
            lock (Store)
            {
                // The password is unchanged and the token is still open, which shows that neither
                // case reached the Store.
                Assert.Equal(Password, Store.UserByEmail("member@demo.test").Password);
                Assert.NotNull(Store.UserActionToken(token));
            }
        }

        private void FillInvitation(IRenderedComponent<App> app, string name)
        {
            app.Find("#pass").Change(NewPassword);
            app.Find("#confirmpass").Change(NewPassword);
            app.Find("#name").Change(name);
            app.Find("#emailAddress").Change("invitee@example.test");
            app.Find("form").Submit();
        }

        [Fact]
        public async Task InvitationMakesAFirmMemberWhoSignsIn()
        {
            var app = Open($"demo/createuser/{InvitationId}");
            // The invitation prefills the username and the firm name, read here from the value
            // attributes.
            app.WaitForAssertion(() => Assert.Equal("invitee@demo.test", app.Find("#username").GetAttribute("value")));
            Assert.Equal("Bright Lighting Co.", app.Find("#firm").GetAttribute("value"));
            FillInvitation(app, "Ivy Invitee");
            app.WaitForAssertion(() => Assert.Contains("User Successfully Created", app.Find(".k-window-title").TextContent));
            app.Find(".k-window-content button").Click();
            app.WaitForAssertion(() => Assert.EndsWith("/demo/Login", CurrentUri));

            SignIn(app, "invitee@demo.test", NewPassword);
            app.WaitForAssertion(() => Assert.EndsWith("/demo/FirmDashboard", CurrentUri));
            lock (Store)
            {
                var firm = Store.UserByEmail("invitee@demo.test").Channels.Single(c => c.ChannelId == ChannelId).Firms.Single();
                // The new user has exactly one firm under the test's ChannelId, taking the
                // invitation's firm id with the Member role.
                Assert.Equal(("64a1f0c2b3d4e5f6000f0001", "Member"), (firm.ChannelFirmId, firm.Role));
            }

            // The invitation is used up.
            app = await OpenLink($"demo/createuser/{InvitationId}");
            // Opening the same invitation again shows the invalid-token page.
            app.WaitForAssertion(() => Assert.Contains("Invalid Token to Create User", app.Markup));
        }

        [Fact]
        public void EmptyRequiredFieldIsReportedWithoutARequest()
        {
            var app = Open($"demo/createuser/{InvitationId}");
            app.WaitForElement("#name");
            // The name is left empty, so the form's own validation has to stop the submit.
            FillInvitation(app, "");

            app.WaitForAssertion(() => Assert.Contains("The Name field is required.", app.Find("[data-field=Name]").TextContent));
            Assert.Contains("Error occurred. User not created.", app.Markup);
            lock (Store)
            {
                // Neither the user nor the used-up invitation changed, so no request was sent.
                Assert.Null(Store.UserByEmail("invitee@demo.test"));
                Assert.NotNull(Store.UserActionToken(InvitationId));
            }
        }
    }
}
