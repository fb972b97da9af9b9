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

        private void Click(string text, string scope = "") => Press(app, text, scope);

        private void Set(string css, object value) => Set(app, css, value);

        private void Type(string css, string value) => Type(app, css, value, 0);

        private void SignIn(string email)
        {
            Set("#email", email);
            Set("#password", Password);
            app.Find("form").Submit();
        }

        /// <summary>
        /// The project the test made: the store's newest submittal.
        /// </summary>
        private SubmittalRecord Submittal => Store.Submittals.Last();

        /// <summary>
        /// Signs the builder in and walks a new project to the measure step.
        /// </summary>
        private void ToMeasures()
        {
            app = Open("demo/login?returnUrl=" + Uri.EscapeDataString("/demo/projectbuilderv2"));
            SignIn("builder@demo.test");
            WalkToMeasures(app);
        }

        private IElement Measure(string name) => app.FindAll(".k-listview-content > .row").Single(r => r.TextContent.Contains(name));

        /// <summary>
        /// Two measures on, then the project details: installer, hours, installed by and the uploaded invoice.
        /// </summary>
        private void ToDocuments(string installer)
        {
            AddMeasure(app, "0", "10", "100", "DLC-10001");
            AddMeasure(app, "1", "4", "300", "DLC-20001");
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
            // dashboard, 3 s after submitting, and the dashboard sends a builder back to the wizard but goes on loading: a
            // call of its after the sign-out would sign out the checker's new session, so the builder signs out once it is done.
            app.WaitForAssertion(() => Assert.EndsWith("/demo/ProjectBuilderV2", CurrentUri));
            app.WaitForAssertion(() => Assert.Equal("Customer Eligibility", Step));
            Thread.Sleep(1000);
            Navigation.NavigateTo("demo/logout");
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
            AddMeasure(app, "0", "10", "100", "DLC-10001");
            AddMeasure(app, "1", "4", "300", "DLC-20001");

            app.WaitForAssertion(() => Measure("LED fixtures").QuerySelectorAll("button")[0].Click());
            Numbers(app, "12", "100");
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
            AddMeasure(app, "0", "10", "100", "DLC-10001");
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
