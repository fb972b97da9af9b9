/*
 * Signs in as the firm owner and checks the firm dashboard, the downloads page and the reports
 * page against the seeded Store. SignIn either lands on the default page or passes returnUrl,
 * escaped, in the login address. Tests change Store before signing in, so the pages load the
 * changed data. Expected dashboard lists are built from Store as the dashboard orders them, newest
 * five by created date. A file sent to the browser is checked only as a jsOpenFileNewTab call
 * recorded by the fake browser.
 */
using Bunit;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The firm dashboard, the channel's downloads and the reports, through the pages and the stand-in.
    /// </summary>
    public class DashboardTests : PortalTest
    {
        private IRenderedComponent<App> SignIn(string returnUrl)
        {
            // returnUrl is escaped because it holds slashes and goes into a query string; null
            // opens the plain login address.
            var app = Open(returnUrl == null ? "demo/login" : "demo/login?returnUrl=" + Uri.EscapeDataString(returnUrl));
            app.WaitForElement("#email");
            app.Find("#email").Change("owner@demo.test");
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            return app;
        }

        /// <summary>
        /// Submittal numbers as the dashboard lists them, from the first span of each subtitle
        /// heading.
        /// </summary>
        private static string[] Numbers(IRenderedComponent<App> app) => app.FindAll("h6.subtitle > span:first-child").Select(n => n.TextContent).ToArray();

        /// <summary>
        /// The five newest submittals by CreatedDate, in the order the dashboard is expected to
        /// list them.
        /// </summary>
        private string[] Latest() => Store.Submittals.OrderByDescending(s => s.CreatedDate).Take(5).Select(s => s.Submittal.Number).ToArray();

        private static void Filter(IRenderedComponent<App> app, string group) => app.FindAll("#filter-buttons button").Single(b => b.TextContent.Contains(group)).Click();

        /// <summary>
        /// The draft count is the badge text inside the Draft filter button.
        /// </summary>
        private static string DraftCount(IRenderedComponent<App> app) => app.FindAll("#filter-buttons button").Single(b => b.TextContent.Contains("Draft")).QuerySelector(".number-badge").TextContent;

        [Fact]
        public void OwnerLandsOnTheFirmsLatestSubmittalsFiltersThemAndDeletesTheDraft()
        {
            // Into the charts' last five months.
            Store.Submittals.Single(s => s.Submittal.Number == "BLC-1004").CreatedDate = DateTime.UtcNow;
            var app = SignIn(null);

            app.WaitForAssertion(() => Assert.Equal(Latest(), Numbers(app)));
            Assert.EndsWith("/demo/FirmDashboard", CurrentUri);
            Assert.Contains("Returned: 750", app.Find(".k-chart-donut").TextContent);
            Assert.Equal("1", DraftCount(app));

            Filter(app, "Draft");
            app.WaitForAssertion(() => Assert.Equal(new[] { "BLC-1002" }, Numbers(app)));
            // Delete asks for confirmation in a window; its Ok button removes the draft.
            app.Find("button[title=Delete]").Click();
            app.FindAll(".k-window button").Single(b => b.TextContent == "Ok").Click();

            // The expected list is recomputed from Store, which no longer holds BLC-1002.
            app.WaitForAssertion(() => Assert.Equal(Latest(), Numbers(app)));
            Assert.DoesNotContain("BLC-1002", Latest());
            Assert.Equal("0", DraftCount(app));

            // The Draft filter now shows nothing; choosing another group shows that group.
            Filter(app, "Draft");
            app.WaitForAssertion(() => Assert.Empty(Numbers(app)));
            Filter(app, "Submitted");
            // The Submitted filter shows the Submitted ones among the five newest, not every
            // submitted submittal.
            var submitted = Store.Submittals.OrderByDescending(s => s.CreatedDate).Take(5).Where(s => s.Status == "Submitted").Select(s => s.Submittal.Number);
            app.WaitForAssertion(() => Assert.Equal(submitted, Numbers(app)));
        }

        [Fact]
        public void DownloadsListTheChannelDocumentsByCategoryAndSendOneToTheBrowser()
        {
            var app = SignIn("/demo/downloads");

            // Categories are compared in the order the page renders them.
            app.WaitForAssertion(() => Assert.Equal(new[] { "Templates", "Guides" }, app.FindAll(".k-card-title").Select(t => t.TextContent.Trim())));
            // The row whose heading is Program Guide holds that document's download button.
            app.FindAll(".row").First(r => r.QuerySelector("h4")?.TextContent == "Program Guide").QuerySelector("button[title=Download]").Click();

            app.WaitForAssertion(() => Assert.Contains("jsOpenFileNewTab", Browser.Calls));
        }

        [Fact]
        public void ReportCountsTheSubmittedSubmittalsAnOperatingUnitNarrowsThemAndTheyExport()
        {
            var app = SignIn("/demo/reports");
            // WaitForElement returns the element, so the dropdown is changed as soon as it exists.
            app.WaitForElement(".k-dropdownlist select").Change("-1");
            // Here submitted means a SubmittedDate other than the default value, whatever the
            // Status says.
            var submitted = Store.Submittals.Where(s => s.Submittal.SubmittedDate != default).ToList();

            // The first .col-2 cell of the footer holds the submittal count.
            app.WaitForAssertion(() => Assert.Equal(submitted.Count.ToString(), app.Find(".k-listview-footer .col-2").TextContent));
            // After the first multiselect entry is ticked, the count must equal the submitted
            // submittals with account type COM.
            app.Find(".k-multiselect input").Change(true);

            app.WaitForAssertion(() => Assert.Equal(submitted.Count(s => s.Submittal.UtilityAccountTypeId == "COM").ToString(), app.Find(".k-listview-footer .col-2").TextContent));
            app.Find("button[title='Export to CSV file']").Click();
            app.WaitForAssertion(() => Assert.Contains("jsOpenFileNewTab", Browser.Calls));
        }

        [Fact]
        public void AMeasureFilteredReportSumsOnlyThoseMeasures()
        {
            // BLC-1002: an interior LED measure ($500) and an occupancy sensor ($360).
            var submittal = Store.Submittals.Single(s => s.Submittal.Number == "BLC-1002");
            (submittal.Status, submittal.Submittal.SubmittedDate) = ("Submitted", new DateTime(2026, 10, 1));
            var app = SignIn("/demo/reports");
            app.WaitForElement(".k-dropdownlist select").Change("-1");
            // The program and the OCC-SENSOR measure are each ticked, retried until its label has
            // rendered.
            app.WaitForAssertion(() => app.FindAll(".k-multiselect label").Single(l => l.TextContent == "Commercial Lighting").QuerySelector("input").Change(true));
            app.WaitForAssertion(() => app.FindAll(".k-multiselect label").Single(l => l.TextContent == "OCC-SENSOR").QuerySelector("input").Change(true));

            // Footer: one submittal, one measure and 360 in two-decimal currency, the sensor's
            // amount alone rather than the 860 of both measures.
            app.WaitForAssertion(() => Assert.Equal(new[] { "1", "1", 360d.ToString("C02") }, app.FindAll(".k-listview-footer .col-2").Take(3).Select(e => e.TextContent)));
        }
    }
}
