/*
 * Signs in as the firm owner with the file upload groups page as returnUrl, uploads an in-memory
 * file through the page's InputFile, and checks both the error list the page shows and what Store
 * holds afterwards. Workbook builds the xlsx with ClosedXML: a header row of the template's
 * columns, then the given rows. One test follows a good upload on to its group page and a made
 * submittal; the other checks that an unreadable file adds nothing to Store.
 */
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components.Forms;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// Bulk import: an xlsx of the channel's template uploaded on the file upload groups page.
    /// </summary>
    public class FileUploadTests : PortalTest
    {
        private IRenderedComponent<App> Upload(string fileName, byte[] data)
        {
            // The login address carries the upload page as its escaped returnUrl.
            var app = Open("demo/login?returnUrl=" + Uri.EscapeDataString("/demo/fileuploadgroups"));
            app.WaitForElement("#email").Change("owner@demo.test");
            app.Find("#password").Change(Password);
            app.Find("form").Submit();
            // Clicked until the dialog shows: the page may still be rendered anew as the layout loads.
            app.WaitForAssertion(() =>
            {
                app.FindAll("button").Single(b => b.TextContent.Trim() == "Upload").Click();
                app.FindComponent<InputFile>();
            });
            // UploadFiles hands the bytes to the InputFile component as if the user had picked the
            // file.
            app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(data, fileName));
            return app;
        }

        private static byte[] Workbook(params object[][] rows)
        {
            // Builds an xlsx in memory with one sheet, named Submittals, and returns its bytes.
            using var workbook = new XLWorkbook();
            var sheet = workbook.AddWorksheet("Submittals");
            var columns = new object[] { "Name", "AccountNumber", "Application", "BuildingType", "SquareFootage", "MeasureCode", "Product", "FixtureCount", "ExistingWatts", "SensorCount", "ControlledWatts" };
            // Prepend puts the header first, and the index r from Select becomes sheet row r + 1,
            // so data starts on row 2.
            foreach (var (row, r) in rows.Prepend(columns).Select((row, r) => (row, r)))
            {
                for (var c = 0; c < row.Length; c++)
                {
                    // Each value goes through XLCellValue.FromObject, so numbers become number
                    // cells and strings text cells; a row shorter than the header leaves its last
                    // cells empty.
                    sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(row[c]);
                }
            }
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return stream.ToArray();
        }

        [Fact]
        public void TwoGoodRowsAndABadOneMakeTwoSubmittalsAndOneErrorLineShownOnTheGroupsPage()
        {
            // The second row gives its account number as a number and uses the sensor columns in
            // place of fixture and wattage ones.
            var app = Upload("lobbies.xlsx", Workbook(
                new object[] { "Lobby retrofit", "3100457802", "Commercial Lighting", "Office", 12000, "LED-INTERIOR", "DLC-10001", 20, 64 },
                new object[] { "Garage sensors", 3100457803, "Commercial Lighting", "Retail", 8000, "OCC-SENSOR", "DLC-20001", null, null, 10, 200 },
                new object[] { "Bookstore", "3100457899", "Commercial Lighting", "Retail", 3000, "LED-INTERIOR", "DLC-10001", 5, 64 }));

            // Row 4 is the third data row after the header, the Bookstore row.
            var error = "Row 4: Zip code 62523 is outside the service area of Commercial Lighting.";
            app.WaitForAssertion(() => Assert.Equal(new[] { error }, app.FindAll("ul.list-unstyled li").Select(li => li.TextContent)));
            var group = Store.FileUploadGroups.Single();
            var made = Store.Submittals.Where(s => group.Submittals.Any(x => x.Id == s.Submittal.Id)).ToList();
            // Only the two good rows become submittals, with totals of 240 and 300 as the store's
            // details compute them.
            Assert.Equal(new[] { ("Lobby retrofit", 240m), ("Garage sensors", 300m) }, made.Select(s => (s.Submittal.Name, s.Details(Store).TotalValue)));

            Navigation.NavigateTo($"demo/fileuploadgroups/{group.Id}");
            app.WaitForAssertion(() => Assert.Equal(new[] { "Lobby retrofit", "Garage sensors" }, app.FindAll(".k-card-title strong").Select(t => t.TextContent)));
            // The last View button belongs to the second submittal, Garage sensors.
            app.FindAll("button[title=View]").Last().Click();
            app.WaitForAssertion(() => Assert.Contains($"/demo/Submittals/{made[1].Submittal.Id}", CurrentUri));
        }

        [Fact]
        public void AFileThatIsNoWorkbookMakesNoSubmittalAndAnErrorLine()
        {
            var count = Store.Submittals.Count;
            // Four bytes that do not form an xlsx workbook, uploaded under an .xls name.
            var app = Upload("old.xls", new byte[] { 0xD0, 0xCF, 0x11, 0xE0 });

            app.WaitForAssertion(() => Assert.Equal(new[] { "old.xls could not be read as an xlsx workbook." }, app.FindAll("ul.list-unstyled li").Select(li => li.TextContent)));
            Assert.Equal(count, Store.Submittals.Count);
        }
    }
}
