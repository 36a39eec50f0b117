/*
 * 006's document jobs on the sample document shipped beside the host: the flattened view of the
 * whole document and of one section, section preferences saved and reset, and validation through
 * the queue, by the reference validator stand-in on 127.0.0.1 and by the local rules.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using CDACommon.Document;
using CDACommon.Service.SectionPreference;
using CDACommon.Validation;
using CDACommon.Validation.Validators;
using ReferenceValidator;
using Xunit;

namespace Enterprise.Tests
{
    public class DocumentTests
    {
        /// <summary>
        /// Read from the test assembly's folder, so the sample must be copied beside it.
        /// </summary>
        private static readonly string SamplePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-ccda.xml");

        /// <summary>The sample without its custodian (an error) and without the problem section's entry (a warning).</summary>
        private static ICdaDocument Flawed()
        {
            // The lazy .*? stops at the first closing tag, so each match takes a single custodian
            // element; Singleline lets it span lines.
            var xml = Regex.Replace(File.ReadAllText(SamplePath), "<custodian>.*?</custodian>", "", RegexOptions.Singleline);
            // Removes the entry that directly follows the Problems text, keeping the title and
            // text through $1. Only whitespace may lie between the text and the entry for this to
            // match.
            return new CdaDocument("flawed.xml", Regex.Replace(xml, "(<title>Problems</title>.*?</text>)\\s*<entry>.*?</entry>", "$1", RegexOptions.Singleline));
        }

        /// <summary>Queues the document as the viewer's Validate button does and waits for its report.</summary>
        private static ValidationReport Validate(ICdaDocument doc)
        {
            ValidationReport report = null;
            using (var done = new ManualResetEventSlim())
            {
                // The callback signals the event once the report is set. Wait returns false after
                // 30 seconds, failing the assert instead of hanging the run.
                DocumentValidator.QueueValidation(doc, new SynchronizationContext(), r => { report = r; done.Set(); });
                Assert.True(done.Wait(30000));
            }
            return report;
        }

        [Fact]
        public void ViewerShowsTheWholeDocumentOrOneSection()
        {
            // Saving empty preferences first stops sections hidden by an earlier test from
            // changing the page.
            SectionPreferencePersistence.SavePreferences(new UserSectionPreferences());
            var doc = CdaDocument.Load(SamplePath);
            Assert.Equal(("CCDA", "2.1"), (doc.Class, doc.DocumentVersion));
            // FlatCcda writes the page to a file whose path is Address.
            var page = File.ReadAllText(new FlatCcda(doc, null).Address);
            // The name contains a non-ASCII letter, so it is looked for HTML-encoded, as the page
            // writes it.
            Assert.Contains(System.Net.WebUtility.HtmlEncode("José Sample"), page);
            Assert.Contains("<h2>Allergies and Adverse Reactions</h2><table><thead><tr><th>Substance</th>", page);
            Assert.Contains("<ul><li><span>Essential hypertension</span>, since 2019</li>", page);
            page = File.ReadAllText(new FlatCcda(doc, DocumentSections.Problems).Address);
            Assert.Contains("<h2>Problems</h2>", page);
            Assert.DoesNotContain("Allergies", page);
        }

        [Fact]
        public void SectionPreferencesSaveAndReset()
        {
            SectionPreferencePersistence.SavePreferences(new UserSectionPreferences());
            var doc = CdaDocument.Load(SamplePath);
            var flat = new FlatCcda(doc, null);
            // Hiding a section rewrites the page at once, before anything is saved.
            flat.Sections.Single(s => s.Code == DocumentSections.Allergies).IsShown = false;
            Assert.DoesNotContain("Allergies", File.ReadAllText(flat.Address));
            SectionPreferencePersistence.SavePreferences(flat.Preferences);

            var reopened = new FlatCcda(doc, null);
            // Two sections in order, Allergies hidden and Problems shown, read back from the saved
            // preferences.
            Assert.Equal(new[] { false, true }, reopened.Sections.Select(s => s.IsShown));
            Assert.DoesNotContain("Allergies", File.ReadAllText(reopened.Address));
            // The one section asked for is shown whatever the preferences say.
            Assert.Contains("Allergies", File.ReadAllText(new FlatCcda(doc, DocumentSections.Allergies).Address));

            // Recalculating from empty preferences shows every section again; saving that makes
            // new views start with all shown.
            reopened.RecalculateState(new UserSectionPreferences());
            SectionPreferencePersistence.SavePreferences(reopened.Preferences);
            Assert.All(new FlatCcda(doc, null).Sections, s => Assert.True(s.IsShown));
        }

        [Fact]
        public void ReportOfListedMessagesHasErrorsAndKeepsWarningsFolded()
        {
            // One listed error makes HasErrors true, while ExpandWarnings stays false with a
            // warning present.
            var report = new ValidationReport(Flawed(), new System.Collections.Generic.List<string> { "No custodian" }, new System.Collections.Generic.List<string> { "No problem entry" });
            Assert.True(report.HasErrors);
            Assert.False(report.ExpandWarnings);
        }

        [Fact] public void ReferenceValidatorReportsErrorsAndWarningsAndValidOnlyWhenValid() => UiThread.Run(ReferenceValidatorJob);
        private static void ReferenceValidatorJob()
        {
            Assert.NotNull(RENSAVIO.Common.VueCentric.Context.Session);
            using (var server = new ValidatorServer())
            {
                // Points the API at the local ValidatorServer, which the using disposes at the end
                // of the block.
                ReferenceValidatorAPI.API_SERVER = server.Address;
                var report = Validate(Flawed());
                Assert.False(report.IsValidationSkipped);
                Assert.True(report.HasErrors);
                // The Info findings are left out.
                Assert.Equal(2, report.ValidationFailures.Count);
                // Each failure carries the XML it concerns: the error the whole ClinicalDocument,
                // the warning the Problems section.
                var error = report.ValidationFailures.Single(f => f.ResultLevel == ValidationResultLevel.Error);
                Assert.Equal("US Realm Header SHALL contain at least one [1..*] custodian", error.ID);
                Assert.StartsWith("<ClinicalDocument", error.ActualDocumentXml);
                var warning = report.ValidationFailures.Single(f => f.ResultLevel == ValidationResultLevel.Warning);
                Assert.StartsWith("<section>", warning.ActualDocumentXml);
                Assert.Contains("Problems", warning.ActualDocumentXml);

                // The sample (with a non-ASCII name, so its size in bytes differs from its length) is valid.
                report = Validate(CdaDocument.Load(SamplePath));
                Assert.False(report.IsValidationSkipped || report.HasErrors || report.HasWarnings);
            }
        }

        [Fact] public void DocumentsNotValidatedComeBackSkipped() => UiThread.Run(SkippedJob);
        private static void SkippedJob()
        {
            // The host's session, which sets up the UI context that the error path's log needs.
            Assert.NotNull(RENSAVIO.Common.VueCentric.Context.Session);
            // Changing the template extension makes the sample read as version 2.0, and a 2.0
            // document comes back skipped.
            var r20 = new CdaDocument("r20.xml", File.ReadAllText(SamplePath).Replace("1.1\" extension=\"2015-08-01", "1.1\" extension=\"2014-06-09"));
            Assert.Equal("2.0", r20.DocumentVersion);
            Assert.True(Validate(r20).IsValidationSkipped);

            // The server is disposed right after its address is set, so the next validation finds
            // it gone and reports the document as skipped.
            using (var server = new ValidatorServer())
                ReferenceValidatorAPI.API_SERVER = server.Address;
            ValidationReport report = null;
            // The report comes back through the job's current context, so the job pumps until it
            // arrives instead of blocking on an event.
            DocumentValidator.QueueValidation(CdaDocument.Load(SamplePath), SynchronizationContext.Current, r => report = r);
            UiThread.Pump(() => report != null);
            Assert.True(report.IsValidationSkipped);
        }

        // The job's name holds the switch "ccdavalidatelocal", which the validator finds on the command line.
        [Fact] public void LocalRulesReportErrorsAndWarnings() => UiThread.Run(CcdaValidateLocalJob);
        private static void CcdaValidateLocalJob()
        {
            var report = Validate(Flawed());
            Assert.True(report.HasErrors);
            // Local rules name failures by rule id: only header-custodian is an error. The
            // section-entry warning's location is an XPath whose component[2] is the Problems
            // section.
            Assert.Equal(new[] { "header-custodian" }, report.ValidationFailures.Where(f => f.ResultLevel == ValidationResultLevel.Error).Select(f => f.ID));
            var warning = report.ValidationFailures.Single(f => f.ResultLevel == ValidationResultLevel.Warning);
            Assert.Equal("section-entry", warning.ID);
            Assert.Equal("/ClinicalDocument/component[1]/structuredBody[1]/component[2]/section[1]", warning.Location);
            Assert.Contains("<title>Problems</title>", warning.ActualDocumentXml);

            // The untouched sample gives nothing to report under the local rules.
            report = Validate(CdaDocument.Load(SamplePath));
            Assert.False(report.IsValidationSkipped || report.HasErrors || report.HasWarnings);
        }
    }
}
