/*
 * Drives the portal's sign-in pages through bUnit and checks where each kind of user lands and
 * what the client keeps in local storage. Each test opens a login page and fills in its form. It
 * then waits for the resulting route and either parses the stored token with
 * JwtSecurityTokenHandler to check its claims, or checks that no token was stored.
 */
using System.IdentityModel.Tokens.Jwt;
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client.Services;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    public class SignInTests : PortalTest
    {
        /// <summary>
        /// Only fills in and submits the primary login form; it does not wait for the outcome, so
        /// each caller waits for the route or message it expects.
        /// </summary>
        private IRenderedComponent<ZENLAVO.LORLATIA.Portal.Pritero.Client.App> SignIn(string email, string password)
        {
            var app = Open("demo/login");
            app.WaitForElement("#primary-login-form");
            app.Find("#email").Change(email);
            app.Find("#password").Change(password);
            app.Find("#primary-login-form form").Submit();
            return app;
        }

        [Fact]
        public void SeededUserSignsInAndLandsOnTheRolesPage()
        {
            var app = SignIn("checker@demo.test", Password);

            // Plancenter users go to the submittal history.
            app.WaitForAssertion(() => Assert.EndsWith("/demo/SubmittalHistory", CurrentUri));
            // ReadJwtToken parses the token without validating it, which is enough to read the
            // claims the server put into it.
            var token = new JwtSecurityTokenHandler().ReadJwtToken(Browser.Stored<string>(AuthService.LOCAL_STORAGE_AUTH_TOKEN));
            Assert.Equal("checker@demo.test", token.Claims.Single(c => c.Type == System.Security.Claims.ClaimTypes.Name).Value);
        }

        [Fact]
        public void FirmUserGoesToTheDashboardWhenTheChannelSaysSo()
        {
            var app = SignIn("owner@demo.test", Password);

            app.WaitForAssertion(() => Assert.EndsWith("/demo/FirmDashboard", CurrentUri));
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndStoresNothing()
        {
            var app = SignIn("owner@demo.test", "not-the-password");

            // The message comes from the server's reply; a failed sign-in must also leave no token
            // behind and keep the user on the login route.
            app.WaitForAssertion(() => Assert.Contains("Email or password is incorrect.", app.Find(".alert-danger").TextContent));
            Assert.False(Browser.LocalStorage.ContainsKey(AuthService.LOCAL_STORAGE_AUTH_TOKEN));
            Assert.EndsWith("/demo/login", CurrentUri);
        }

        [Fact]
        public void GuestSignsInWithAnEmailAndGoesToTheBuilder()
        {
            var app = Open("demo/guestlogin");
            app.WaitForElement("#guest-login-form");
            app.Find("#email").Change("visitor@example.test");
            app.Find("#guest-login-form form").Submit();

            // The guest lands under ChannelId rather than under the demo alias used to open the
            // guest login.
            app.WaitForAssertion(() => Assert.EndsWith($"/{ChannelId}/projectbuilderv2", CurrentUri));
            var token = new JwtSecurityTokenHandler().ReadJwtToken(Browser.Stored<string>(AuthService.LOCAL_STORAGE_AUTH_TOKEN));
            Assert.Contains(token.Claims, c => c.Type == System.Security.Claims.ClaimTypes.Role && c.Value == "Guest");
        }

        [Fact]
        public void LogoutClearsTheTokenAndReturnsToTheLoginPage()
        {
            var app = SignIn("owner@demo.test", Password);
            // Waiting for the token first makes sure logout undoes a finished sign-in and not one
            // still in flight.
            app.WaitForAssertion(() => Assert.True(Browser.LocalStorage.ContainsKey(AuthService.LOCAL_STORAGE_AUTH_TOKEN)));

            Navigation.NavigateTo("demo/logout");

            // EndsWith compares case-sensitively, so the logout must end on the capitalised Login
            // segment.
            app.WaitForAssertion(() => Assert.EndsWith("/demo/Login", CurrentUri));
            Assert.False(Browser.LocalStorage.ContainsKey(AuthService.LOCAL_STORAGE_AUTH_TOKEN));
            // The refresh cookie was revoked too: the session can't be renewed.
            Assert.Empty(Store.RefreshTokens);
        }
    }
}
