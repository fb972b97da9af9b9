/*
 * Drives the batch list and batch detail pages through bUnit as the monitor account, then checks
 * both the rendered markup and the shared Store the pages write to. Each test signs in through
 * SignInAndOpen, which waits for the post-login address before navigating, so the page under test
 * opens in a signed-in state. In the constructor, a FileOpener wrapping the base class's fake
 * browser is registered as the IJSRuntime. Exported files can then be read back while every
 * interop call still reaches the fake. Tests that need a different seed change Store before
 * signing in.
 */
using AngleSharp.Dom;
using Bunit;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// Batches and one batch, as the monitor sees them (seed: batch "February Payments" holding BL1005; BLC-1001,
    /// BL1006 and BL1007 submitted and in no batch).
    /// </summary>
    public class BatchTests : PortalTest
    {
        /// <summary>
        /// Id of the seeded batch, used to open its detail page directly by address.
        /// </summary>
        private const string SeededBatch = "64a1f0c2b3d4e5f60ba70101";
        /// <summary>
        /// Collects the files the batch page asks the browser to open; only the export test reads
        /// it.
        /// </summary>
        private readonly FileOpener _files;

        public BatchTests()
        {
            // The wrapper is added as the IJSRuntime service after Browser exists; with the
            // container's last-registration-wins resolution, components resolve FileOpener, which
            // passes each call on to Browser.
            _files = new FileOpener(Browser);
            Services.AddSingleton<IJSRuntime>(_files);
        }

        private IRenderedComponent<App> SignInAndOpen(string page)
        {
            // The monitor account signs in on the demo login form and lands on the batches list
            // before page is opened.
            var app = Open("demo/login");
            app.WaitForElement("#primary-login-form");
            app.Find("#email").Change("monitor@demo.test");
            app.Find("#password").Change(Password);
            app.Find("#primary-login-form form").Submit();
            // Waiting for the redirect to the batches list means NavigateTo runs from a signed-in
            // state instead of while the login redirect is still pending.
            app.WaitForAssertion(() => Assert.EndsWith("/demo/Batches", CurrentUri));
            Navigation.NavigateTo(page);
            return app;
        }

        // As in a browser, a disabled button (Create Batch Instance while the counts load) can't be clicked.
        private static void Click(IRenderedComponent<App> app, string text)
        {
            // The last matching enabled button is taken, so a button of the same text in a window
            // opened on top (such as Create) wins over one beneath it; Last throws while none
            // matches, so WaitForAssertion retries until one exists.
            app.WaitForAssertion(() => app.FindAll("button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click());
        }

        private IRenderedComponent<App> OpenNewBatchWindow()
        {
            // Opens the Create Batch Instance window and selects application 0, checking first
            // that its option counts three qualifying submittals.
            var app = SignInAndOpen("demo/batches");
            Click(app, "Create Batch Instance");
            // The page fills the window's application list just after it enables this button, and renders no more. In the
            // browser nothing runs in between; a test's click can, and then the window stays empty: it is opened again.
            try
            {
                // Five seconds is how long the window is given to fill before it is taken to be
                // empty and reopened once.
                app.WaitForElement(".k-window select option[value='0']", TimeSpan.FromSeconds(5));
            }
            catch (Bunit.Extensions.WaitForHelpers.WaitForFailedException)
            {
                app.Find(".k-window button[title='Close']").Click();
                Click(app, "Create Batch Instance");
            }
            // The count in the option text, three, is the submitted submittals that are in no
            // batch.
            app.WaitForAssertion(() => Assert.Equal("Commercial Lighting (3)", app.Find(".k-window select option[value='0']").TextContent));
            app.Find(".k-window select").Change("0");
            return app;
        }

        private IElement Card(IRenderedComponent<App> app, string number)
        {
            // Single throws when the card is missing or duplicated, so calls inside
            // WaitForAssertion retry until exactly one card with that number has rendered.
            return app.FindAll(".k-card").Single(c => c.QuerySelector(".k-card-subtitle")?.TextContent == number);
        }

        /// <summary>
        /// Maps a submittal number to its Store id, the form that a batch holds in SubmittalIds.
        /// </summary>
        private string SubmittalId(string number) => Store.Submittals.Single(s => s.Submittal.Number == number).Submittal.Id;

        [Fact]
        public void MonitorCreatesABatchOfTheSubmittedSubmittals()
        {
            var app = OpenNewBatchWindow();
            app.Find(".k-window input.k-input-inner").Change("March Payments");
            Click(app, "Create");

            app.WaitForAssertion(() => Assert.Contains("/demo/batches/", CurrentUri));
            // The new batch is looked up by its typed name, then the address must carry its id and
            // a returnUrl query.
            var batch = Store.Batches.Single(b => b.Batch.Name == "March Payments").Batch;
            Assert.Contains($"/demo/batches/{batch.Id}?returnUrl=", CurrentUri);
            // Ids are compared in order: the three qualifying submittals as the seed lists them.
            Assert.Equal(new[] { "BLC-1001", "BL1006", "BL1007" }.Select(SubmittalId), batch.SubmittalIds);
            // B-0002 follows the seeded batch's B-0001, and the last modifier is the signed-in
            // monitor.
            Assert.Equal(("B-0002", "monitor@demo.test"), (batch.Number, batch.LastModifiedUser));
        }

        [Fact]
        public void EmptyBatchNameIsRefusedAsThePageSays()
        {
            var app = OpenNewBatchWindow();
            // Create is pressed with no name typed, so the window's own message must appear and
            // Store must still hold only the seeded batch.
            Click(app, "Create");

            app.WaitForAssertion(() => Assert.Contains("You must supply a name for the instance.", app.Find(".k-window").TextContent));
            Assert.Single(Store.Batches);
        }

        [Fact]
        public void WithoutQualifyingSubmittalsNoBatchIsCreated()
        {
            // With every submittal Approved, none is left in Submitted status, so nothing
            // qualifies for a new batch.
            Store.Submittals.ForEach(s => s.Status = "Approved");
            var app = SignInAndOpen("demo/batches");
            app.WaitForElement("select");
            // Here the application is chosen on the page's own select before the window opens,
            // instead of inside the window as OpenNewBatchWindow does.
            app.Find("select").Change("1");
            Click(app, "Create Batch Instance");
            app.Find(".k-window input.k-input-inner").Change("Q1 Report");
            Click(app, "Create");

            app.WaitForAssertion(() => Assert.Contains("The batch could not be created because there are no qualifying submittals currently available.", app.Markup));
            Assert.Single(Store.Batches);
        }

        [Fact]
        public void BatchesAreFoundByTheNumberOfASubmittalTheyHold()
        {
            Store.Batches.Single().Batch.LastModifiedDate = DateTime.UtcNow;
            var app = SignInAndOpen("demo/batches");
            // Find throws until the search box has rendered, so the typing is retried inside
            // WaitForAssertion.
            app.WaitForAssertion(() => app.Find("input[placeholder='Search by Name, number, or user...']").Input("BL1005"));
            // The two .col-3 cells of the one matching card hold the batch name and its last
            // modifier.
            app.WaitForAssertion(() => Assert.Equal(new[] { "February Payments", "monitor@demo.test" }, app.FindAll(".k-card .col-3").Select(e => e.TextContent)));

            // BL1006 is in no batch, so the same search must find nothing.
            app.Find("input[placeholder='Search by Name, number, or user...']").Input("BL1006");
            app.WaitForAssertion(() => Assert.Contains("No matching batch records found", app.Markup));
        }

        [Fact]
        public void ASubmittalIsAddedToTheBatchAndAnotherRemoved()
        {
            var app = SignInAndOpen($"demo/batches/{SeededBatch}");
            Click(app, "Add Submittal");
            // Ticks the BL1006 entry in the Add Submittal window's list; the label text joins the
            // submittal name and its number.
            app.WaitForAssertion(() => app.FindAll(".k-multiselect label").Single(l => l.TextContent == "Clinic exit sign upgrade (BL1006)").QuerySelector("input").Change(true));
            Click(app, "Add");
            // Waiting for the new card ensures the add has rendered before the removal starts.
            app.WaitForAssertion(() => Card(app, "BL1006"));

            // The trash icon's parent element is the button that asks to remove BL1005.
            Card(app, "BL1005").QuerySelector(".k-i-trash").ParentElement.Click();
            app.WaitForAssertion(() => Assert.Contains("remove the submittal 'Cold storage high-bay LEDs (BL1005)' from February Payments", app.Find(".k-window").TextContent));
            Click(app, "Ok");

            // Store must hold only BL1006's id in the batch, and the page must show only its card.
            app.WaitForAssertion(() => Assert.Equal(new[] { SubmittalId("BL1006") }, Store.Batches.Single().Batch.SubmittalIds));
            app.WaitForAssertion(() => Assert.Equal(new[] { "BL1006" }, app.FindAll(".k-card-subtitle").Select(e => e.TextContent)));
        }

        [Fact]
        public void APropertySetOnTheSelectedSubmittalsIsInTheExportedWorkbook()
        {
            var app = SignInAndOpen($"demo/batches/{SeededBatch}");
            // Ticking the card's checkbox selects BL1005 for the bulk update.
            app.WaitForAssertion(() => Card(app, "BL1005").QuerySelector("input.k-checkbox").Change(true));
            Click(app, "Update Selected Submittals");
            // Property option 1 is the one shown on cards as Check Number, as the assertion below
            // confirms.
            app.Find(".k-window select").Change("1");
            app.Find(".k-window input.k-input-inner").Change("10452");
            Click(app, "Update");
            app.WaitForAssertion(() => Assert.Contains("Check Number: 10452", Card(app, "BL1005").TextContent));

            Click(app, "Export Batch");

            // One jsOpenFileNewTab call is expected; its argument array is name, type and base64
            // data, so index 0 is the file name and index 2 the workbook.
            app.WaitForAssertion(() => Assert.Single(_files.Opened));
            Assert.Equal("February Payments.xlsx", _files.Opened[0][0]);
            using var book = new XLWorkbook(new MemoryStream(Convert.FromBase64String((string)_files.Opened[0][2])));
            var sheet = book.Worksheet(1);
            // Header row: fixed batch and submittal columns, then one column per property, one of
            // them named by a dotted path ending in the input name Installer.
            Assert.Equal(new[] { "Batch", "Number", "Name", "CustomerName", "AccountNumber", "Project Application.Project Details.Installer", "SquareFootage", "PaymentStatus", "CheckNumber", "InvoiceReference", "PaymentDate" },
                sheet.Row(1).CellsUsed().Select(c => c.GetString()));
            // Row 2 is BL1005 with the check number just set; cells 1 to 10 are compared as
            // strings, and cell 11 separately as a date.
            Assert.Equal(new[] { "B-0001", "BL1005", "Cold storage high-bay LEDs", "Polar Foods Inc.", "3100458812", "Bright Lighting Co. crew 1", "24000", "Approved for Payment", "10452", "AP-2026-02" },
                sheet.Row(2).Cells(1, 10).Select(c => c.GetString()));
            // Only the date part is compared, so the time of day in the cell does not matter.
            Assert.Equal(new DateTime(2026, 3, 15), sheet.Cell(2, 11).GetDateTime().Date);
        }

        [Fact]
        public void APropertySearchListsTheMatchingSubmittalsThoughOthersHaveNoValueForIt()
        {
            // BLC-1001 has no payment status, BL1006 is Pending; neither has a check number.
            Store.Batches.Single().Batch.SubmittalIds.AddRange(new[] { "BLC-1001", "BL1006" }.Select(SubmittalId));
            var app = SignInAndOpen($"demo/batches/{SeededBatch}");
            // The property select is the one whose text begins with its Search by property prompt;
            // choosing property 0 brings up a value list, whose option 0 is chosen next.
            app.WaitForAssertion(() => app.FindAll("select").Single(s => s.TextContent.StartsWith("Search by property")).Change("0"));
            app.Find(".k-combobox select").Change("0");

            // Only BL1006 is listed, so a submittal with no value for the property is left out
            // rather than matched.
            app.WaitForAssertion(() => Assert.Equal(new[] { "BL1006" }, app.FindAll(".k-card-subtitle").Select(e => e.TextContent)));
            // Its card still shows the Check Number label, with an empty value.
            Assert.Contains("Check Number: ", Card(app, "BL1006").TextContent);

            // Another property starts without the first one's value: every submittal is listed again.
            app.FindAll("select").Single(s => s.TextContent.StartsWith("Search by property")).Change("1");
            // Three cards: the seeded BL1005 plus the two added above.
            app.WaitForAssertion(() => Assert.Equal(3, app.FindAll(".k-card-subtitle").Count));
        }

        /// <summary>
        /// Keeps the files the page opens (name, type, base64 data); the rest goes to the fake browser.
        /// </summary>
        private sealed class FileOpener : IJSRuntime
        {
            private readonly IJSRuntime _browser;

            public FileOpener(IJSRuntime browser)
            {
                _browser = browser;
            }

            public List<object[]> Opened { get; } = new List<object[]>();

            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) => InvokeAsync<TValue>(identifier, CancellationToken.None, args);

            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
            {
                // Only jsOpenFileNewTab is recorded; it is still passed on, so Browser.Calls lists
                // it like any other call.
                if (identifier == "jsOpenFileNewTab")
                {
                    Opened.Add(args);
                }
                return _browser.InvokeAsync<TValue>(identifier, cancellationToken, args);
            }
        }
    }
}
