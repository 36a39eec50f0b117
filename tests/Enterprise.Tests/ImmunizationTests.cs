/*
 * Drives the immunization panel's view model the way the host would, one job per fact, each run on
 * a UI thread through UiThread.Run. Every job starts from Panel(), which registers a fresh Answers
 * as the message service, selects patient 5 and visit 101 and waits for the forecast. The job then
 * acts through commands, edit view models, session changes or direct RPC writes, and uses
 * UiThread.Pump to wait until the view model's collections match the server. Answers keeps every
 * prompt and answers each question with Yes, so jobs can assert on exactly what a user would have
 * seen. Report() captures and closes report boxes by caption so they do not block the job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CIA_CSS;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.Repository;
using NorroTec.ViewModel;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using RENSAVIO.Common.VueCentric.Events;
using Xunit;

namespace Enterprise.Tests
{
    public class ImmunizationTests
    {
        /// <summary>
        /// Each access builds a new CSS_ServerClass and returns its Session, cast to the concrete
        /// class so ChangePatient and ChangeEncounter can be called.
        /// </summary>
        private static CSS_SessionClass Session => (CSS_SessionClass)new CSS_ServerClass().Session;

        /// <summary>Answers every question with Yes and keeps the messages shown.</summary>
        private class Answers : IMessageService
        {
            /// <summary>
            /// Holds messages in call order; assertions compare against it and join it into their
            /// failure text.
            /// </summary>
            public readonly List<string> Shown = new List<string>();
            /// <summary>
            /// Always returns Yes, so any confirmation the panel asks for, such as the delete
            /// question, goes ahead.
            /// </summary>
            public InteractionResult Ask(string message, QuestionType qType, string title = null, bool isWarning = false) { Shown.Add(message); return InteractionResult.Yes; }
            /// <summary>
            /// With a null title the entry starts with ": ", because concatenating null gives an
            /// empty string.
            /// </summary>
            public void ErrorMessage(string message, string title = null) => Shown.Add(title + ": " + message);
            public void ErrorMessage(string message, Exception ex, string title = null) => Shown.Add(title + ": " + message + " " + ex);
            public void InfoMessage(string message, string title = null) => Shown.Add(message);
            public void WarnMessage(string message, string title = null) => Shown.Add(message);
        }

        /// <summary>
        /// Replaced by every Panel() call, so it only holds messages shown since the latest panel
        /// was built.
        /// </summary>
        private static Answers _answers;

        /// <summary>
        /// Single throws unless exactly one history row has this vaccine name, so callers only pass
        /// names that occur once.
        /// </summary>
        private static HistoricalImmunization Row(MainViewModel vm, string vaccine) => vm.ImmunizationHistory.Single(r => r.Vaccine == vaccine);

        /// <summary>
        /// Searches every vaccine scope by name and also requires exactly one hit.
        /// </summary>
        private static VaccineSearchResult Vaccine(string name) => ImmunizationRepo.SearchVaccines(VaccineSearchScope.All, name).Single();

        /// <summary>Runs show and returns the text of the report box titled title, closing it.</summary>
        private static string Report(string title, Action show)
        {
            // Stays null unless a tick finds the box; the assertion below then fails and lists the
            // messages shown instead.
            string text = null;
            // Tick runs on this thread, so it can only fire while show() keeps pumping messages;
            // the timer is disposed when show() returns.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) => {
                    // Matches on the exact caption and takes the first such form.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                    if (box == null) return;
                    // Stopped before the box is closed so no later tick reads a second box.
                    timer.Stop();
                    // Takes the first TextBox among the box's direct child controls.
                    text = box.Controls.OfType<TextBox>().First().Text;
                    box.Close();
                };
                timer.Start();
                // Started before show() so the polling is already running when the box opens.
                show();
            }
            Assert.True(text != null, "No report box " + title + ": " + string.Join("\n", _answers.Shown));
            return text;
        }

        /// <summary>
        /// Looks in the toolbar options first, then in the context-menu options that are
        /// CommandOption; First throws if no option has that name.
        /// </summary>
        private static void Run(string option, MainViewModel vm) => vm.HistoricalOptions.Concat(vm.HistoricalContextMenuOptions.OfType<CommandOption>())
            .First(o => o.Name == option).LinkedCommand.Execute(null);

        /// <summary>Patient 5 and visit 101 selected, the panel's view model loaded with its forecast.</summary>
        private static MainViewModel Panel()
        {
            // The host control first: the session then answers asynchronous calls on its thread.
            var host = new UserControl();
            // Reading Handle creates the window handle now, before the view model receives the
            // control.
            _ = host.Handle;
            // Registered before the patient changes so that messages raised while loading land in
            // the new Answers.
            MessageService.RegisterService(_answers = new Answers());
            // Patient before encounter, so the visit is selected for an already chosen patient.
            Session.ChangePatient(5);
            Session.ChangeEncounter(101);
            var vm = new MainViewModel(host);
            // Returns only once no forecast request is pending, so jobs start with the forecast
            // loaded.
            UiThread.Pump(() => !vm.ForecastBeingRequested);
            return vm;
        }

        /// <summary>
        /// Each fact only hands its job to UiThread.Run; the job holds the steps and assertions.
        /// </summary>
        [Fact] public void PanelLoadsSecurityRegistriesForecastContraindicationsAndHistory() => UiThread.Run(LoadJob);
        private static void LoadJob()
        {
            var vm = Panel();
            // Loading must show nothing; the joined messages become the failure text.
            Assert.True(_answers.Shown.Count == 0, string.Join("\n", _answers.Shown));
            Assert.False(vm.ReadOnlyMode);
            Assert.Equal(new[] { "AZ", "NM", "All" }, vm.Registries.Select(r => r.Name));
            Assert.Equal(new[] { "INFLUENZA,NOS" }, vm.Forecast.Items.Select(i => i.VaccineName));
            Assert.Equal("Anaphylaxis", vm.Contraindications.Single().Reaction);
            Assert.Equal(4, vm.ImmunizationHistory.Count);
            // AZ appears only as a status and NM only as an error, so statuses and errors are kept
            // in separate lists.
            Assert.Equal(new[] { "AZ: Not queried" }, vm.RegistryStatuses);
            Assert.Equal(new[] { "NM: Registry connection refused" }, vm.RegistryErrors);
            Assert.Contains(vm.HistoricalConfiguration.ColumnConfigs, c => c.UID == 25 && c.Visible);
            // The default layout sorts by date, newest first.
            Assert.Equal(-1, vm.HistoricalConfiguration.ColumnConfigs.Single(c => c.UID == 2).SortDirection);
        }

        [Fact] public void ViewOnlyUserGetsAReadOnlyPanel() => UiThread.Run(ReadOnlyJob);
        private static void ReadOnlyJob()
        {
            // Set before Panel() so the session answers for this user when the security keys are
            // loaded.
            Environment.SetEnvironmentVariable("VIM_USER", "79");
            var vm = Panel();
            Assert.True(vm.ReadOnlyMode);
            Assert.Equal("You have the 'BGOZ VIEW ONLY' security key", vm.ReadOnlyModeReason);
            var add = vm.HistoricalOptions.Single(o => o.Name == "Add");
            Assert.False(add.Enabled);
            // A disabled option shows the read-only reason as its tooltip.
            Assert.Equal(vm.ReadOnlyModeReason, add.ToolTip);
            Assert.False(vm.HistoricalOptions.Single(o => o.Name == "Case Data").Enabled);
            // A delete is refused with the reason.
            vm.SelectedHistoricalItem = Row(vm, "MMR");
            // The command still runs but only shows the reason, and the history keeps its 4 rows.
            Run("Delete", vm);
            Assert.Equal(new[] { vm.ReadOnlyModeReason }, _answers.Shown);
            Assert.Equal(4, vm.ImmunizationHistory.Count);
        }

        [Fact] public void WritesElsewhereRefreshAndPatientChangeReloadThePanel() => UiThread.Run(EventsJob);
        private static void EventsJob()
        {
            var vm = Panel();
            // Another component stores an immunization, a refusal and a contraindication.
            RpcClient.CallString("BGOVIMM SET", "^1^5^4^^80^^SCHOOL^3100101^^^^^^^0^^^^");
            UiThread.Pump(() => vm.ImmunizationHistory.Count == 5);
            RpcClient.CallString("BGOREF SET", "^IMMUNIZATION^2^5^3241201^^80^2");
            UiThread.Pump(() => vm.ImmunizationHistory.Count == 6);
            RpcClient.CallString("BGOVIMM SETCONT", "5^2^1");
            UiThread.Pump(() => vm.Contraindications.Count == 2);
            // Cleared locally so the REFRESH event can be seen to refill the list from the server,
            // back to 6 rows.
            vm.ImmunizationHistory.Clear();
            Context.Session.EventFireLocal("REFRESH", "");
            UiThread.Pump(() => vm.ImmunizationHistory.Count == 6);
            // Patient 6 has no history and no contraindications, so both lists must empty.
            Session.ChangePatient(6);
            UiThread.Pump(() => vm.ImmunizationHistory.Count == 0 && vm.Contraindications.Count == 0);
            Assert.True(vm.PatientIsSelected);
            // A patient deselected while its forecast is requested gets none later.
            Session.ChangePatient(5);
            Session.ChangePatient(0);
            // Pumps for one second so a late forecast reply for patient 5 would have time to
            // arrive; the forecast must still be null.
            var until = DateTime.Now.AddSeconds(1);
            UiThread.Pump(() => DateTime.Now > until);
            Assert.False(vm.PatientIsSelected);
            Assert.Null(vm.Forecast);
            Assert.True(_answers.Shown.Count == 0, string.Join("\n", _answers.Shown));
        }

        [Fact] public void CurrentHistoricalAndRefusalEntriesAreSavedAndShown() => UiThread.Run(AddJob);
        private static void AddJob()
        {
            var vm = Panel();
            // Only vaccines that are active and have a lot are searched, and "INFL" must match
            // exactly one.
            var flu = ImmunizationRepo.SearchVaccines(VaccineSearchScope.ActiveWithLotNumber, "INFL").Single();
            // The defaults for patient 5 fill the lot and the ordering provider that the next
            // asserts check.
            var current = new VaccineEditPanelCurrentViewModel(flu, ImmunizationRepo.GetImmunizationDefaults(5, flu.IEN, flu.Name).Defaults);
            Assert.Equal("FLU2024A", current.Lot.ID);
            Assert.Equal("PROVIDER,DEMO", current.OrderingProvider.Name);
            // A current entry without a site, then without a lot, is refused.
            Assert.False(current.AllFieldsValid);
            // The site is checked first: once it is set, the message is only about the missing
            // lot.
            Assert.Contains("No Injection Site selected", current.ValidationFailureMessage);
            current.InjectionSite = "Left Deltoid IM";
            current.Lot = null;
            Assert.Equal("No Lot number selected", current.ValidationFailureMessage);
            // The history row asserted below must show lot FLU2024A for the lot chosen here.
            current.Lot = current.AvailableLots[1];
            Assert.True(current.AllFieldsValid);
            current.Save();
            // The forecast's due vaccine is now recorded.
            UiThread.Pump(() => vm.ImmunizationHistory.Count(r => r.Vaccine == "INFLUENZA,NOS") == 2 && vm.Forecast != null && !vm.Forecast.Items.Any());
            Assert.Contains(vm.ImmunizationHistory, r => r.Vaccine == "INFLUENZA,NOS" && r.Lot == "FLU2024A" && r.InjectionSite == "Left Deltoid IM" && r.VisitIEN == "101");

            // A locked visit takes historical entries.
            Session.ChangeEncounter(103);
            var historical = new VaccineEditPanelHistoricalViewModel(Vaccine("TD"));
            Assert.True(historical.IsGarralinLocation);
            historical.EventDate = new DateTime(2001, 9, 1);
            // A lower-case search must find the same single location as the upper-case search
            // further down.
            historical.SelectedLocation = ImmunizationRepo.SearchLocations("north").Single();
            Assert.True(historical.AllFieldsValid, historical.ValidationFailureMessage);
            // Clearing the location box clears the location.
            historical.SelectedLocation = null;
            Assert.False(historical.AllFieldsValid);
            historical.SelectedLocation = ImmunizationRepo.SearchLocations("NORTHSIDE").Single();
            historical.Save();

            var refusal = new VaccineEditPanelNotDoneViewModel(Vaccine("MMR"));
            refusal.EventDate = new DateTime(2024, 12, 18);
            Assert.False(refusal.AllFieldsValid);
            refusal.SelectedReason = refusal.RefusalReasons.First(r => r.Name == "Parent/guardian refused");
            refusal.Comments = "Asked to wait";
            refusal.Save();
            // 4 seeded rows plus the current, historical and refusal entries give 7.
            UiThread.Pump(() => vm.ImmunizationHistory.Count == 7);
            Assert.Contains(vm.ImmunizationHistory, r => r.Vaccine == "TD (ADULT)" && r.VisitCat == "E" && r.VisitIEN == "103" && r.LocIEN == "4601" && r.Location == "NORTHSIDE CLINIC" && r.EventDate == new DateTime(2001, 9, 1));
            // A refusal shows its reason in the Reaction column and its comment in the Location
            // column.
            Assert.Contains(vm.ImmunizationHistory, r => r.RecordType == HistoricalRecordType.Refusal && r.Vaccine == "MMR" && r.Reaction == "Parent/guardian refused" && r.Location == "Asked to wait");
            Assert.True(_answers.Shown.Count == 0, string.Join("\n", _answers.Shown));
        }

        [Fact] public void EachKindOfHistoryRowIsEditedInPlace() => UiThread.Run(EditJob);
        private static void EditJob()
        {
            var vm = Panel();
            // Under a comma-decimal culture the dose volume is still read and sent with a period.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            // Built from an existing row, the view model loads that row's lot and eligibility.
            var current = new VaccineEditPanelCurrentViewModel(Row(vm, "TD (ADULT)"));
            Assert.Equal("TD778", current.Lot.ID);
            Assert.Equal("Not VFC eligible", current.VacEligibility.Name);
            current.InjectionSite = "Right Deltoid IM";
            current.Save();
            var historical = new VaccineEditPanelHistoricalViewModel(Row(vm, "MMR"));
            Assert.Equal(HistoricalLocation.Outside, historical.LocationType);
            historical.OutsideLocationName = "CHILDHOOD CLINIC, PHOENIX";
            historical.Save();
            var refusal = new VaccineEditPanelNotDoneViewModel(Row(vm, "HEP B, ADULT"));
            Assert.Equal("Patient refused", refusal.SelectedReason.Name);
            refusal.Comments = "Declined again";
            refusal.Save();
            // Waits only on the last save; the two earlier edits are then checked directly.
            UiThread.Pump(() => Row(vm, "HEP B, ADULT").Location == "Declined again");
            Assert.Equal("Right Deltoid IM", Row(vm, "TD (ADULT)").InjectionSite);
            Assert.Equal("0.5", Row(vm, "TD (ADULT)").Volume);
            Assert.Equal("CHILDHOOD CLINIC, PHOENIX", Row(vm, "MMR").Location);
            // Edits replace rows in place, so the count stays 4.
            Assert.Equal(4, vm.ImmunizationHistory.Count);
        }

        [Fact] public void DeleteTakesTheEntrysProviderOrTheVisitsPrimaryProviderAndAConfirmation() => UiThread.Run(DeleteJob);
        private static void DeleteJob()
        {
            var vm = Panel();
            // Entered by another user on a visit whose primary provider is that user.
            vm.SelectedHistoricalItem = Row(vm, "TD (ADULT)");
            Run("Delete", vm);
            // A refusal of another user has no visit, so no primary provider either.
            vm.SelectedHistoricalItem = Row(vm, "HEP B, ADULT");
            Run("Delete", vm);
            // Both rows are refused with the same message prefix, and neither is removed.
            Assert.Equal(2, _answers.Shown.Count(m => m.StartsWith("Cannot Delete Vaccination: To delete this vaccination")));
            Assert.Equal(4, vm.ImmunizationHistory.Count);
            // A row on a locked visit can't be edited or deleted.
            vm.SelectedHistoricalItem = vm.ImmunizationHistory.Single(r => r.Locked);
            Assert.Equal(new[] { false, false }, vm.HistoricalOptions.Where(o => o.Name == "Edit" || o.Name == "Delete").Select(o => o.Enabled));
            Assert.Equal(MainViewModel.DISABLE_LOCKED, vm.HistoricalOptions.Single(o => o.Name == "Delete").ToolTip);
            // Entered by the user: asked, then deleted.
            vm.SelectedHistoricalItem = Row(vm, "MMR");
            // Answers says Yes to the confirmation, so the row is deleted.
            Run("Delete", vm);
            Assert.Contains("Are you sure you want to delete the MMR Immunization?", _answers.Shown);
            Assert.DoesNotContain(vm.ImmunizationHistory, r => r.Vaccine == "MMR");
            // Asks the server again, so the row must be gone there and not only from the view
            // model.
            Assert.DoesNotContain(ImmunizationRepo.GetImmunizationHistory(5, "").Immunizations, r => r.Vaccine == "MMR");
        }

        [Fact] public void ReportsShowTheServersText() => UiThread.Run(ReportsJob);
        private static void ReportsJob()
        {
            var vm = Panel();
            // Each report is opened through its option and captured by caption.
            Assert.Contains("TD (ADULT)", Report("Print Record", () => Run("Print Record", vm)));
            Assert.Contains("INFLUENZA,NOS", Report("Due Letter", () => Run("Due Letter", vm)));
            var profile = Report("Immunization Profile", () => Run("Profile", vm));
            Assert.StartsWith("IMMUNIZATION PROFILE: TEST,ALPHA", profile);
            vm.SelectedHistoricalItem = Row(vm, "TD (ADULT)");
            Assert.Contains("Left Deltoid IM", Report("Visit Detail", () => Run("Visit Detail", vm)));
            // Selecting a registry opens its profile; Registries[0] is AZ, given the order
            // asserted at load.
            Assert.Contains("No query has been sent", Report("State Immunization Profile (AZ)", () => vm.SelectedRegistry = vm.Registries[0]));
            // The last registry is "All", whose profile holds the NM error and the AZ section.
            var all = Report("State Immunization Profile (All)", () => vm.SelectedRegistry = vm.Registries.Last());
            Assert.Contains("Registry connection refused", all);
            Assert.Contains("STATE IMMUNIZATION PROFILE (AZ)", all);
        }

        [Fact] public void CaseDataIsSavedAndContraindicationsAreAddedAndDeleted() => UiThread.Run(CaseAndContraindicationJob);
        private static void CaseAndContraindicationJob()
        {
            var vm = Panel();
            Assert.True(vm.HistoricalOptions.Single(o => o.Name == "Case Data").Enabled);
            // Case managers are the holders of the manager key.
            var managers = new CaseManagerSearchViewModel("");
            // "D" finds no case manager even though a provider search for "D" finds one, because
            // the manager search returns fewer people.
            managers.ExecuteSearchCommand.Execute("D");
            Assert.Empty(managers.SearchResults);
            Assert.Equal("DOCTOR,SECOND", ImmunizationRepo.SearchProviders("D").Single().Name);
            managers.ExecuteSearchCommand.Execute("P");
            Assert.Equal(new[] { "PROVIDER,DEMO" }, managers.SearchResults.Select(p => p.Name));
            var record = ImmunizationRepo.GetCaseRecord(5);
            Assert.True(record.IsRegisterActive);
            record.ParentGuardian = "JO";
            // A two-character guardian name keeps Save disabled.
            Assert.False(record.SaveCommand.CanExecute(null));
            record.ParentGuardian = "JANE DOE";
            record.IsRegisterActive = false;
            record.InactivateDate = new DateTime(2024, 11, 30);
            record.InactiveReason = "Moved Elsewhere";
            record.MoveToElsewhere = "PHOENIX";
            record.MotherHBsAGStatus = "Negative";
            record.CaseManager = managers.SearchResults.Single();
            record.SaveCommand.Execute(null);
            // Read back from the repository so every field is checked after a round trip.
            var saved = ImmunizationRepo.GetCaseRecord(5);
            Assert.Equal(new object[] { "JANE DOE", false, new DateTime(2024, 11, 30), "Moved Elsewhere", "PHOENIX", "Negative", "PROVIDER,DEMO" },
                new object[] { saved.ParentGuardian, saved.IsRegisterActive, saved.InactivateDate, saved.InactiveReason, saved.MoveToElsewhere, saved.MotherHBsAGStatus, saved.CaseManagerName });

            var add = new ContraindicationsAddViewModel(new DesignSettings());
            // Save stays disabled until a vaccine and a reaction are chosen.
            Assert.False(add.SaveCommand.CanExecute(null));
            add.SelectedVaccine = Vaccine("TD");
            add.SelectedReaction = add.Reactions.Single(r => r.Name == "Fever");
            add.SaveCommand.Execute(null);
            Assert.False(add.Canceled);
            UiThread.Pump(() => vm.Contraindications.Count == 2);
            vm.SelectedContraindication = vm.Contraindications.Single(c => c.Source == "TD (ADULT)");
            Assert.Equal("Fever", vm.SelectedContraindication.Reaction);
            vm.ContraindicationDeleteCommand.Execute(null);
            UiThread.Pump(() => vm.Contraindications.Count == 1);
            Assert.True(_answers.Shown.Count == 1, string.Join("\n", _answers.Shown));
        }

        [Fact] public void StateRefreshReloadsOnSuccessReportsOtherTextAndErrorsAndCanBeCanceled() => UiThread.Run(RegistryJob);
        private static void RegistryJob()
        {
            var vm = Panel();
            vm.RefreshStatesCommand.Execute(null);
            // The refreshing flag is already set when Execute returns.
            Assert.True(vm.StateDataRefreshing, string.Join("\n", _answers.Shown));
            // Waits until the flag clears and a row from the AZ registry has arrived.
            UiThread.Pump(() => !vm.StateDataRefreshing && vm.ImmunizationHistory.Any(r => r.Registry == "AZ"));
            var outside = vm.ImmunizationHistory.Single(r => r.Registry == "AZ");
            Assert.Equal(new DateTime(2023, 10, 14), outside.EventDate);
            Assert.StartsWith("AZ: Queried", vm.RegistryStatuses.Single());
            // Another answer than "Query sent" is an error.
            RpcClient.CallString("CIAVMRPC SETPAR", "FENBEBEX IMM STATE REGISTRY", "", "USR");
            vm.RefreshStatesCommand.Execute(null);
            UiThread.Pump(() => !vm.StateDataRefreshing);
            Assert.Equal("Unexpected result in state data refresh response: \"No state registry is set up for this site\"", _answers.Shown.Single());
            // A broker error ends the request too.
            string result = null;
            // A patient the broker does not know makes the callback receive the error text.
            StateRefreshRequest.RequestFor("999", r => result = r);
            UiThread.Pump(() => result != null);
            Assert.StartsWith("Error refreshing state forecast: (4) Unknown patient 999", result);
            // A patient change cancels the pending request.
            vm.RefreshStatesCommand.Execute(null);
            Session.ChangePatient(6);
            // The cancel happens during ChangePatient, so the flag is already false.
            Assert.False(vm.StateDataRefreshing);
            // Pumps for about 200 ms; a cancelled request must add no message to the single one
            // already shown.
            for (var i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            Assert.Single(_answers.Shown);
        }

        [Fact] public void WebReferencesFiresInfobuttonAndGridLayoutIsSavedAndRestored() => UiThread.Run(WebAndLayoutJob);
        private static void WebAndLayoutJob()
        {
            var vm = Panel();
            string info = null;
            // Records the payload of the next INFOBUTTON event.
            new VcEvents(typeof(ImmunizationTests)).Subscribe("INFOBUTTON", (t, s) => info = s);
            vm.SelectedHistoricalItem = Row(vm, "TD (ADULT)");
            Run("Web References", vm);
            UiThread.Pump(() => info != null);
            Assert.Equal("NAME=tetanus and diphtheria toxoids, adult use^System=INFO_BUTTON", info);

            var location = vm.HistoricalConfiguration.ColumnConfigs.Single(c => c.UID == 5);
            location.OrderIndex = 0;
            location.SortDirection = 1;
            // Moves the location column to the front, sorts it ascending and groups by column 4 in
            // descending order.
            vm.HistoricalConfiguration.GroupConfigs.Add(new GroupConfiguration { ColumnUID = 4, Direction = -1, Index = 0 });
            // The write the debounce timer makes (its dispatch to the UI thread needs WPF's dispatcher).
            PreferencesRepo.SetHistoricalGridConfig(vm.HistoricalConfiguration);
            // A new view model built without a host reads the saved layout back.
            var restored = new MainViewModel().HistoricalConfiguration;
            Assert.Equal(new[] { 0, 1 }, new[] { restored.ColumnConfigs.Single(c => c.UID == 5).OrderIndex, restored.ColumnConfigs.Single(c => c.UID == 5).SortDirection });
            Assert.Equal(4, restored.GroupConfigs.Single().ColumnUID);
        }
    }
}
