using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using PortalApi;
using Xunit;
using ZENLAVO.LORLATIA.Portal.Pritero.Client;
using ZENLAVO.LORLATIA.Portal.Pritero.Shared.Model.Project.Qualifiers;

namespace ZENLAVO.LORLATIA.Portal.Pritero.Tests
{
    /// <summary>
    /// The project builder wizard over the seeded workflow: account 3100457805, a Retrofit for an Office of
    /// 8,000 sq ft, LED fixtures (incentive: fixtures x (existing - product watts) x $0.50) and lighting
    /// controls ($30 a sensor).
    /// </summary>
    public class ProjectBuilderTests : PortalTest
    {
        private const string Account = "3100457805";
        private const string ProjectForm = "64a1f0c2b3d4e5f6000b0401";
        private IRenderedComponent<App> app;

        private string Step => app.Find(".k-step-current .k-step-label").TextContent;

        // Each action finds its element again until the page has settled: the wizard re-renders as answers arrive.
        // As in a browser, a disabled button can't be clicked.
        private void Click(string text, string scope = "") =>
            app.WaitForAssertion(() => app.FindAll(scope + " button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click());

        private void Set(string css, object value) => app.WaitForAssertion(() => app.Find(css).Change(value));

        private void Type(string css, string value, int index = 0) => app.WaitForAssertion(() =>
        {
            app.FindAll(css)[index].Change(value);
            app.FindAll(css)[index].Blur();
        });

        private void SignIn(string email)
        {
            Set("#email", email);
            Set("#password", Password);
            app.Find("form").Submit();
        }

        /// <summary>
        /// A form card takes in a changed value half a second later.
        /// </summary>
        private static void FormCardReads() => Thread.Sleep(600);

        /// <summary>
        /// The project the test made: the store's newest submittal.
        /// </summary>
        private SubmittalRecord Submittal => Store.Submittals.Last();

        /// <summary>
        /// Signs the builder in and walks to the measure step: account, program search, building type and size.
        /// </summary>
        private void ToMeasures()
        {
            app = Open("demo/login?returnUrl=" + Uri.EscapeDataString("/demo/projectbuilderv2"));
            SignIn("builder@demo.test");
            Set(".k-wizard-content select", "0");
            Set(".k-wizard-content input.k-input-inner", Account);
            Click("Validate");
            app.WaitForAssertion(() => Assert.Contains("Project type", app.Find(".k-wizard-content").TextContent));
            Set(".k-wizard-content select", "0");
            FormCardReads();
            Click("Search Programs");
            app.WaitForAssertion(() => Assert.Contains("Building Type", app.Find(".k-wizard-content").TextContent));
            Set(".k-wizard-content select", "0");
            Set(".k-wizard-content input", "8000");
            Click("Next");
            app.WaitForAssertion(() => Assert.Equal("Measures", Step));
        }

        /// <summary>
        /// Adds a measure of the opportunity (its place in the list), answers its two numbers and picks the product.
        /// </summary>
        private void AddMeasure(string opportunity, string count, string watts, string product)
        {
            Click("Add Measure");
            Set(".k-window select", opportunity);
            Numbers(count, watts);
            Click("Select Model", ".k-window");
            app.WaitForAssertion(() => app.FindAll(".k-card").Single(c => c.TextContent.Contains(product)).QuerySelectorAll("button").Last().Click());
            Click("Save", ".k-window");
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-window")));
        }

        private void Numbers(string count, string watts)
        {
            app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".k-window .k-wizard-content input").Count));
            Type(".k-window .k-wizard-content input", count);
            Type(".k-window .k-wizard-content input", watts, 1);
            Click("Next", ".k-window");
        }

        private IElement Measure(string name) => app.FindAll(".k-listview-content > .row").Single(r => r.TextContent.Contains(name));

        /// <summary>
        /// Two measures on, then the project details: installer, hours, installed by and the uploaded invoice.
        /// </summary>
        private void ToDocuments(string installer)
        {
            AddMeasure("0", "10", "100", "DLC-10001");
            AddMeasure("1", "4", "300", "DLC-20001");
            Click("Next");
            app.WaitForAssertion(() => Assert.Equal("Project Details", Step));
            Type(".k-wizard-content input[type=text]", installer);
            Type(".k-wizard-content input[type=number]", "3000");
            Set(".k-wizard-content select", "0");
            FormCardReads();
            Click("Select files...");
            app.WaitForAssertion(() => app.FindComponent<InputFile>());
            app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("invoice 42", "invoice.pdf"));
            app.WaitForAssertion(() => Assert.Contains("invoice.pdf", app.Find(".k-wizard-content").TextContent));
            Click("Next");
        }

        [Fact]
        public void WalkingTheWorkflowSubmitsTheProject()
        {
            ToMeasures();
            ToDocuments("Crew 3");
            app.WaitForAssertion(() => Assert.Equal("Documents", Step));
            Click("Next");
            Set("#acceptCheckBox", true);
            Click("Submit");

            app.WaitForAssertion(() => Assert.Contains("Thank you for your submission.", app.Find(".k-wizard-content").TextContent));
            var record = Submittal;
            var s = record.Submittal;
            Assert.Equal(("Submitted", Account, "62702", "Commercial Lighting"), (record.Status, s.AccountNumber, s.ZipCode, s.ApplicationDescription));
            Assert.Equal("Office", s.ApplicationQualifiers.OfType<EnumerationQualifierDto>().Single(q => q.Name == "BuildingType").Value);
            Assert.Equal(new[] { (10, 300m), (4, 120m) }, s.Measures.Select(m => (m.Quantity, m.ProcessedTotalIncentiveValue)));
            var form = s.FormResults.Single(f => f.FormId == ProjectForm).InputValues;
            Assert.Equal("Crew 3", form.OfType<StringQualifierDto>().Single(q => q.Name == "Installer").Value);
            var invoice = form.OfType<MultiDocumentQualifierDto>().Single().Documents.Single();
            Assert.Equal("invoice 42", System.Text.Encoding.UTF8.GetString(Store.Document(invoice.Id).Data));
            Assert.True(s.TermsAndConditionsAgreement);

            // The channel's checker opens it in the submittal admin view. First the page sends the builder to the firm
            // dashboard, 3 s after submitting, and the dashboard sends a builder back to the wizard, which is let finish
            // loading (the checker's sign-in, typed while it still loaded, was now and then lost).
            app.WaitForAssertion(() => Assert.EndsWith("/demo/ProjectBuilderV2", CurrentUri));
            app.WaitForAssertion(() => Assert.Equal("Customer Eligibility", Step));
            Browser.LocalStorage.Clear();
            Navigation.NavigateTo("demo/login");
            SignIn("checker@demo.test");
            app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(".k-card-subtitle")));
            Navigation.NavigateTo("demo/" + s.Id);
            app.WaitForAssertion(() => Assert.Matches(@"Incentive Value: \D300\.00.*Incentive Value: \D120\.00", app.Find("main").TextContent.ReplaceLineEndings(" ")));
        }

        [Fact]
        public void ARequiredValueLeftEmptyShowsItsMessageAndTheStepStays()
        {
            ToMeasures();
            ToDocuments("");

            app.WaitForAssertion(() => Assert.Contains("This field is required", app.Find(".k-wizard-content").TextContent));
            Assert.Equal("Project Details", Step);
            Assert.DoesNotContain(Submittal.Submittal.FormResults, f => f.FormId == ProjectForm);
        }

        [Fact]
        public void AMeasureIsEditedAndAnotherRemoved()
        {
            ToMeasures();
            AddMeasure("0", "10", "100", "DLC-10001");
            AddMeasure("1", "4", "300", "DLC-20001");

            app.WaitForAssertion(() => Measure("LED fixtures").QuerySelectorAll("button")[0].Click());
            Numbers("12", "100");
            Click("Save", ".k-window");
            app.WaitForAssertion(() => Measure("Lighting controls").QuerySelectorAll("button")[1].Click());
            Click("Yes");

            app.WaitForAssertion(() => Assert.DoesNotContain("Lighting controls", app.Find(".k-listview-content").TextContent));
            var measure = Assert.Single(Submittal.Submittal.Measures);
            Assert.Equal((12, 360m), (measure.Quantity, measure.ProcessedTotalIncentiveValue));
        }

        [Fact]
        public void ReopeningTheProjectRestoresItsStepsAndValues()
        {
            ToMeasures();
            AddMeasure("0", "10", "100", "DLC-10001");
            Click("Next");
            app.WaitForAssertion(() => Assert.Equal("Project Details", Step));

            app = Open("demo/projectbuilderv2/" + Submittal.Submittal.Id);

            app.WaitForAssertion(() => Assert.Equal("Project Details", Step));
            Click("3Measures");
            app.WaitForAssertion(() => Assert.Contains("$300.00", Measure("LED fixtures").TextContent));
            Click("1Customer Eligibility");
            app.WaitForAssertion(() => Assert.Equal(Account, app.Find(".k-wizard-content input.k-input-inner").GetAttribute("value")));
        }
    }
}
