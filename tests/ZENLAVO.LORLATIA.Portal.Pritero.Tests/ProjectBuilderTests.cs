using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Xunit;
using PortalApi;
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
        private IElement Window => app.FindAll(".k-window").Last();

        private void Click(string text, IElement scope = null) =>
            app.WaitForAssertion(() => (scope?.QuerySelectorAll("button") ?? app.FindAll("button").AsEnumerable()).Last(b => b.TextContent.Trim() == text).Click());

        private void Type(IElement input, string value)
        {
            input.Change(value);
            input.Blur();
        }

        /// <summary>
        /// The project the test made: the store's newest submittal.
        /// </summary>
        /// <summary>
        /// A form card takes in a changed value half a second later.
        /// </summary>
        private static void FormCardReads() => Thread.Sleep(600);

        private SubmittalRecord Submittal => Store.Submittals.Last();

        /// <summary>
        /// Signs the builder in and walks to the measure step: account, program search, building type and size.
        /// </summary>
        private void ToMeasures()
        {
            app = Open("demo/login");
            app.WaitForElement("#primary-login-form");
            app.Find("#email").Change("builder@demo.test");
            app.Find("#password").Change(Password);
            app.Find("#primary-login-form form").Submit();
            app.WaitForAssertion(() => Assert.DoesNotContain("/login", CurrentUri));
            app = Open("demo/projectbuilderv2");
            app.WaitForElement(".k-wizard-content select").Change("0");
            app.Find(".k-wizard-content input.k-input-inner").Change(Account);
            Click("Validate");
            app.WaitForAssertion(() => Assert.Contains("Project type", app.Find(".k-wizard-content").TextContent));
            app.Find(".k-wizard-content select").Change("0");
            FormCardReads();
            Click("Search Programs");
            app.WaitForAssertion(() => Assert.Contains("Building Type", app.Find(".k-wizard-content").TextContent));
            app.Find(".k-wizard-content select").Change("0");
            app.Find(".k-wizard-content input").Change("8000");
            Click("Next");
            try { app.WaitForAssertion(() => Assert.Equal("Measures", Step)); } catch { System.IO.File.WriteAllText("/tmp/wizb/bunit.html", app.Markup); throw; }
        }

        /// <summary>
        /// Adds a measure of the opportunity (its place in the list), answers its two numbers and picks the product.
        /// </summary>
        private void AddMeasure(string opportunity, string count, string watts, string product)
        {
            Click("Add Measure");
            app.WaitForAssertion(() => Window.QuerySelector("select").Change(opportunity));
            Numbers(count, watts);
            Click("Select Model", Window);
            app.WaitForAssertion(() => app.FindAll(".k-card").Single(c => c.TextContent.Contains(product)).QuerySelectorAll("button").Last().Click());
            Click("Save", Window);
            app.WaitForAssertion(() => Assert.Empty(app.FindAll(".k-window")));
        }

        private void Numbers(string count, string watts)
        {
            app.WaitForAssertion(() => Assert.Equal(2, Window.QuerySelectorAll(".k-wizard-content input").Length));
            Type(Window.QuerySelectorAll(".k-wizard-content input")[0], count);
            Type(Window.QuerySelectorAll(".k-wizard-content input")[1], watts);
            Click("Next", Window);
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
            Type(app.Find(".k-wizard-content input[type=text]"), installer);
            Type(app.Find(".k-wizard-content input[type=number]"), "3000");
            app.Find(".k-wizard-content select").Change("0");
            FormCardReads();
            Click("Select files...");
            app.WaitForAssertion(() => app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("invoice 42", "invoice.pdf")));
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
            app.WaitForAssertion(() => app.Find("#acceptCheckBox").Change(true));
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

            Measure("LED fixtures").QuerySelectorAll("button")[0].Click();
            Numbers("12", "100");
            Click("Save", Window);
            Measure("Lighting controls").QuerySelectorAll("button")[1].Click();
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
            app.FindAll(".k-step-link").First(b => b.TextContent.Contains("Measures")).Click();
            app.WaitForAssertion(() => Assert.Contains("$300.00", Measure("LED fixtures").TextContent));
            app.FindAll(".k-step-link").First(b => b.TextContent.Contains("Customer Eligibility")).Click();
            app.WaitForAssertion(() => Assert.Equal(Account, app.Find(".k-wizard-content input.k-input-inner").GetAttribute("value")));
        }
    }
}
