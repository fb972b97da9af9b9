/*
 * Tests the checker's submittal history and one submittal's admin page against the seeded store.
 * The constructor swaps in a FileCatcher as IJSRuntime, so exported files can be read back from
 * their interop arguments while every call still reaches the test browser. SignInAndOpen logs in,
 * waits for the main layout, then navigates. SubmittedBlcSubmittals builds on it to apply a status
 * filter and a search term, which the page also keeps under submittalSearchCriteria. Later tests
 * read the store to confirm that status changes, property values, history and notes were saved.
 */
using Bunit;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// Managing submittals as the checker: the history search and export, and one submittal's admin view
    /// (seed: BLC-1001 Submitted, BLC-1002 Draft, BLC-1003 Approved, BLC-1004 Returned, BL1005-BL1007 Submitted).
    /// </summary>
    public class SubmittalHistoryTests : PortalTest
    {
        /// <summary>
        /// Holds the argument arrays of each jsOpenFileNewTab call, in call order; the export test
        /// reads the base64 workbook at index 2.
        /// </summary>
        private readonly List<object[]> _files = new List<object[]>();

        public SubmittalHistoryTests()
        {
            // Registered in the constructor, before any component renders; as the later IJSRuntime
            // registration, it is the one components receive.
            Services.AddSingleton<IJSRuntime>(new FileCatcher(Browser, _files));
        }

        private IRenderedComponent<App> SignInAndOpen(string email, string page)
        {
            var app = Open("demo/login");
            app.WaitForElement("#primary-login-form");
            app.Find("#email").Change(email);
            app.Find("#password").Change(Password);
            app.Find("#primary-login-form form").Submit();
            app.WaitForAssertion(() => Assert.DoesNotContain("/login", CurrentUri));
            app.WaitForElement("#l-main");
            Navigation.NavigateTo(page);
            return app;
        }

        /// <summary>
        /// Gives the submittal numbers as shown in the card subtitles, in the page's order.
        /// </summary>
        private static IEnumerable<string> Numbers(IRenderedComponent<App> app) => app.FindAll(".k-card-subtitle span").Select(x => x.TextContent);

        /// <summary>
        /// Single throws unless exactly one seeded submittal has the number.
        /// </summary>
        private string Id(string number) => Store.Submittals.Single(s => s.Submittal.Number == number).Submittal.Id;

        private IRenderedComponent<App> SubmittedBlcSubmittals()
        {
            var app = SignInAndOpen("checker@demo.test", "demo/SubmittalHistory");
            // Without filters the list shows six of the seven seeded submittals; the draft
            // BLC-1002 is absent.
            app.WaitForAssertion(() => Assert.Equal(new[] { "BL1007", "BL1006", "BLC-1004", "BL1005", "BLC-1001", "BLC-1003" }, Numbers(app)));
            app.Find("#statusDropDown").Change("1");
            // The status filter leaves the four Submitted ones.
            app.WaitForAssertion(() => Assert.Equal(new[] { "BL1007", "BL1006", "BL1005", "BLC-1001" }, Numbers(app)));
            // The term "blc" then leaves only BLC-1001, since BL1005 to BL1007 lack those letters
            // and the match ignores case.
            app.Find("input[placeholder^='Search by name']").Change("blc");
            return app;
        }

        [Fact]
        public void SearchNarrowsByStatusAndTerm()
        {
            var app = SubmittedBlcSubmittals();

            app.WaitForAssertion(() => Assert.Equal(new[] { "BLC-1001" }, Numbers(app)));
            // The page keeps its criteria in browser storage, and both filters must be there.
            var kept = Browser.Stored<SubmittalListSearchCriteria>("submittalSearchCriteria");
            Assert.Equal(("Submitted", "blc"), (kept.SearchStatus, kept.SearchTerm));
        }

        [Fact]
        public void ExportHoldsEverySubmittalTheFiltersLetThrough()
        {
            var app = SubmittedBlcSubmittals();
            app.WaitForAssertion(() => Assert.Equal(new[] { "BLC-1001" }, Numbers(app)));
            app.FindAll("button").Single(b => b.TextContent == "Export").Click();

            // The export reaches the browser as one jsOpenFileNewTab call, so exactly one capture
            // is expected.
            app.WaitForAssertion(() => Assert.Single(_files));
            using var workbook = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)_files[0][2])));
            var sheet = workbook.Worksheet(1);
            // Row 1 is the header and row 2 the one submittal the filters let through, with its
            // status in column 3. The empty row 3 shows that nothing else was exported.
            Assert.Equal(("Number", "BLC-1001", "Submitted", ""), (sheet.Cell(1, 1).GetString(), sheet.Cell(2, 1).GetString(), sheet.Cell(2, 3).GetString(), sheet.Cell(3, 1).GetString()));
        }

        [Fact]
        public void ABatchTypeChosenAfterOneWithoutBatchesOffersItsBatches()
        {
            var app = SignInAndOpen("checker@demo.test", "demo/SubmittalHistory");
            app.WaitForAssertion(() => Assert.NotEmpty(Numbers(app)));
            BatchType(app, "Agency Quarterly Report");
            // The page takes no other batch type until this one's search is done: it stores the criteria, then waits
            // half a second.
            SpinWait.SpinUntil(() => Browser.Stored<SubmittalListSearchCriteria>("submittalSearchCriteria")?.BatchTypeId != null, TimeSpan.FromSeconds(30));
            // Sleeping a full second outlasts the half-second wait after the criteria are stored,
            // so the page does not ignore the second choice.
            Thread.Sleep(1000);
            BatchType(app, "Commercial Lighting Payments");

            // The second type's batches must show even though a type was chosen before it.
            app.WaitForAssertion(() => Assert.Contains("February Payments", app.Find("#batches").TextContent));
        }

        private static void BatchType(IRenderedComponent<App> app, string name)
        {
            var list = app.Find("#batchTypes");
            // Selects by the option's visible text and posts its value attribute; Single throws
            // unless exactly one option has that text.
            list.Change(list.QuerySelectorAll("option").Single(o => o.TextContent == name).GetAttribute("value"));
        }

        [Fact]
        public void CheckerChangesTheStatusAndAPropertyAndAddsANote()
        {
            var app = SignInAndOpen("checker@demo.test", $"demo/{Id("BLC-1001")}");
            app.WaitForElement("#submittalStatus").Change("4");
            // Clicking the details body reveals the property inputs awaited next.
            app.Find(".submittal-details-body div.w-100.h-100").Click();
            app.WaitForElement("#property-CheckNumber").Change("CHK-881");
            app.Find("textarea.input-area").Change("Invoice matches the fixtures.");
            app.FindAll("button").Single(b => b.TextContent.Trim() == "Add Note").Click();
            // The note is awaited in the markup before saving, so it has been added when Save and
            // Close runs.
            app.WaitForAssertion(() => Assert.Contains("Invoice matches the fixtures.", app.Markup));
            app.FindAll("button").Single(b => b.TextContent == "Save and Close").Click();

            app.WaitForAssertion(() => Assert.EndsWith("/demo/SubmittalHistory", CurrentUri));
            var record = Store.Submittals.Single(s => s.Submittal.Number == "BLC-1001");
            Assert.Equal("Approved", record.Status);
            Assert.Equal("CHK-881", record.Submittal.CurrentSubmittalPropertyValues.Single(v => v.SubmittalPropertyId == "CheckNumber").Value);
            // The history lists the property change before the status change.
            Assert.Equal(new object[] { "CHK-881", "Approved" }, record.Submittal.SubmittalPropertyValueHistory.Select(h => h.SubmittalPropertyValue.Value));
            Assert.Equal(("Invoice matches the fixtures.", "checker@demo.test"), (record.Submittal.AdminNotes.Single().Note, record.Submittal.AdminNotes.Single().Username));
        }

        [Fact]
        public void UserWhoDoesNotManageSubmittalsIsRefusedTheAdminView()
        {
            var app = SignInAndOpen("builder@demo.test", $"demo/{Id("BLC-1001")}");

            app.WaitForAssertion(() => Assert.Contains("Unable to locate channel context for submittal or you do not have permission to view it.", app.Markup));
        }

        /// <summary>
        /// Keeps the files the page opens in a new tab.
        /// </summary>
        private sealed class FileCatcher(IJSRuntime browser, List<object[]> files) : IJSRuntime
        {
            /// <summary>
            /// Forwards with no cancellation, so both overloads go through the capture below.
            /// </summary>
            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) => InvokeAsync<TValue>(identifier, CancellationToken.None, args);

            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
            {
                if (identifier == "jsOpenFileNewTab")
                {
                    files.Add(args);
                }
                // Every call, captured or not, still goes to the browser, so the caller receives
                // the browser's result.
                return browser.InvokeAsync<TValue>(identifier, cancellationToken, args);
            }
        }
    }
}
