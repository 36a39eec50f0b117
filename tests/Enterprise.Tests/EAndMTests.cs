/*
 * 007's E&M code picker through its view model and repository as EHRComponent joins them
 * (EMRepository, EHRContext), on thread 1 of a fresh process, against the session stand-in and the
 * server replacement. The WPF view itself doesn't run here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CIA_CSS;
using EAndMWPF;
using EAndMWPF.Context;
using EAndMWPF.Model;
using EAndMWPF.Preferences;
using EAndMWPF.Repository;
using EAndMWPF.ViewModel;
using RENSAVIO.Common.Util;
using RENSAVIO.Common.VueCentric;
using Xunit;

namespace Enterprise.Tests
{
    public class EAndMTests
    {
        /// <summary>
        /// A new server and session cast on each read, used here as one session for patient, visit
        /// and RPC calls.
        /// </summary>
        private static CSS_SessionClass Session => (CSS_SessionClass)new CSS_ServerClass().Session;

        /// <summary>The messages the job showed.</summary>
        private static readonly ChartReviewTests.Errors Errors = new ChartReviewTests.Errors();

        /// <summary>The picker for a visit of a patient; the job's process stands in for the host (VIM).</summary>
        private static EMViewModel Open(int dfn, int visit, IEMRepository repository = null)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            RENSAVIO.Common.Service.Message.MessageService.RegisterService(Errors);
            // The view model is built last. Errors is registered first so failed saves are
            // recorded, and ProgramContext's private static _isEhr is set to a boxed true by
            // reflection. The patient and visit are changed before construction because the view
            // model has loaded them by the time Open returns.
            typeof(ProgramContext).GetField("_isEhr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, (bool?)true);
            Session.ChangePatient(dfn);
            Session.ChangeEncounter(visit);
            return new EMViewModel(repository ?? new EMRepository(), new EHRContext());
        }

        /// <summary>
        /// Visible codes in list order, or only the checked ones when activated is true.
        /// </summary>
        private static string[] Codes(EMViewModel vm, bool activated = false) =>
            vm.VisibleEMOptions.Where(o => !activated || o.IsActivated).Select(o => o.CPTCode).ToArray();

        /// <summary>
        /// Reads the server through a fresh repository, so it shows what is stored rather than the
        /// view model's state, sorted for stable comparison.
        /// </summary>
        private static string[] Saved(int dfn, int visit) =>
            new EMRepository().GetCPTs(dfn.ToString(), visit.ToString()).Select(c => c.CPTCode).OrderBy(c => c).ToArray();

        private static void Choose(EMViewModel vm, string type, string level)
        {
            // Type is matched by IEN and level by name; First throws if either is absent.
            vm.SelectedTypeOfService = vm.TypesOfService.First(t => t.IEN == type);
            vm.SelectedTypeOfService.SelectedServiceLevel = vm.SelectedTypeOfService.ServiceLevels.First(l => l.Name == level);
        }

        [Fact] public void LoadShowsTheVisitsDefaultLevelWithItsCodeChecked() => UiThread.Run(LoadJob);
        private static void LoadJob()
        {
            var vm = Open(5, 102);
            // Hospital types are suppressed by the site's parameter.
            Assert.Equal(new[] { "6", "1", "2", "5", "3" }, vm.TypesOfService.Select(t => t.IEN));
            // Visit 102 opens on type 2 at Emergency Dept Visit, with only 99283 checked of the
            // three codes shown.
            Assert.Equal("2", vm.SelectedTypeOfService.IEN);
            Assert.Equal("Emergency Dept Visit", vm.SelectedTypeOfService.SelectedServiceLevel.Name);
            Assert.Equal(new[] { "99282", "99283", "99284" }, Codes(vm));
            Assert.Equal(new[] { "99283" }, Codes(vm, true));
            Assert.False(vm.ReadOnlyMode);
        }

        [Fact] public void CheckingSavesAndClearsTheOtherCodeOfTheLevelUncheckingDeletes() => UiThread.Run(SaveJob);
        private static void SaveJob()
        {
            var vm = Open(5, 101);
            Assert.Empty(Saved(5, 101));
            // The patient has earlier visits: the codes for an established patient are shaded.
            Assert.Equal(new[] { "99211", "99212", "99213", "99214" }, vm.VisibleEMOptions.Where(o => o.IsPriorityCode).Select(o => o.CPTCode));
            var options = vm.VisibleEMOptions.ToDictionary(o => o.CPTCode);
            // Checking 99213 saves it at once with no error. Checking 99214 of the same level then
            // leaves only 99214 stored and unchecks 99213 in the view model.
            options["99213"].IsActivated = true;
            Assert.Empty(Errors.Shown);
            Assert.Equal(new[] { "99213" }, Saved(5, 101));
            options["99214"].IsActivated = true;
            Assert.Equal(new[] { "99214" }, Saved(5, 101));
            Assert.False(options["99213"].IsActivated);
            // Their own events come back and change nothing.
            Application.DoEvents();
            // DoEvents runs the change events posted for these saves; the checks must come out as
            // they were.
            Assert.Equal(new[] { "99214" }, Codes(vm, true));
            options["99214"].IsActivated = false;
            Assert.Empty(Saved(5, 101));
            Application.DoEvents();
            Assert.Empty(Codes(vm, true));
        }

        [Fact] public void NewEstablishedLevelClearsOnlyTheSameKindAndTimedCodeNeedsItsMinutes() => UiThread.Run(PreventiveJob);
        private static void PreventiveJob()
        {
            var vm = Open(5, 101);
            Choose(vm, "6", "Preventive Medicine Services");
            var options = vm.VisibleEMOptions.ToDictionary(o => o.CPTCode);
            // A new-patient code is checked first, so the established 99396 below has to clear it.
            options["99385"].IsActivated = true;
            // Deleted elsewhere before its event came: the next save gets a new number, which the clearing of 99385 leaves.
            Session.CallRPCStr("BGOVCPT DEL", new EMRepository().GetCPTs("5", "101").Single().VFileIEN);
            options["99396"].IsActivated = true;
            Assert.Equal(new[] { "99396" }, Saved(5, 101));
            Application.DoEvents();
            // A timed code is refused before any call with no minutes entered, and saved with them.
            var timed = options["99401"];
            Assert.True(timed.RequiresTotalTime);
            Assert.Throws<InvalidOperationException>(() => new EMRepository().SaveCPT("5", "101", timed));
            timed.UserEnteredTime = 20;
            // SaveCPT returns the CPT with the V file number the server assigned, which the later
            // read must match.
            var cpt = new EMRepository().SaveCPT("5", "101", timed);
            Assert.Equal(new[] { "99396", "99401" }, Saved(5, 101));
            Assert.Equal(cpt.VFileIEN, new EMRepository().GetCPTs("5", "101").Single(c => c.CPTCode == "99401").VFileIEN);
            // The direct saves go around the view model and no events are pumped after them, so
            // its checks still show only 99396.
            Assert.Equal(new[] { "99396" }, Codes(vm, true));
        }

        [Fact] public void LockedVisitRefusesTheSaveAndTheCheckIsReverted() => UiThread.Run(LockedJob);
        private static void LockedJob()
        {
            var vm = Open(5, 103);
            var option = vm.VisibleEMOptions.First(o => o.CPTCode == "99213");
            option.IsActivated = true;
            // Visit 103 refuses the save: the check is put back and nothing is stored.
            Assert.False(option.IsActivated);
            Assert.Empty(Saved(5, 103));
            // Assert.Single counts everything the shared static Errors has recorded, so it expects
            // no earlier error in the process.
            Assert.Single(Errors.Shown);
        }

        [Fact] public void SaveWithoutAVCptNumberIsUncheckedAndClearsNoOtherCode() => UiThread.Run(UnconfirmedJob);
        private static void UnconfirmedJob()
        {
            // Stores 99213 through the RPC before opening, so the picker starts with it checked.
            Session.CallRPCStr("BGOVCPT SET", "101^10213^5^^1");
            var vm = Open(5, 101, new UnconfirmedSave());
            var option = vm.VisibleEMOptions.First(o => o.CPTCode == "99214");
            option.IsActivated = true;
            // The save comes back with an empty V CPT number. 99214 is unchecked, 99213 stays
            // stored and checked, and one error is recorded.
            Assert.False(option.IsActivated);
            Assert.Equal(new[] { "99213" }, Saved(5, 101));
            Assert.Equal(new[] { "99213" }, Codes(vm, true));
            Assert.Single(Errors.Shown);
        }

        /// <summary>The server's E&M calls, but a save answered without a V CPT number.</summary>
        private class UnconfirmedSave : IEMRepository
        {
            /// <summary>
            /// Every call except SaveCPT goes to a real EMRepository; SaveCPT returns the code with
            /// an empty number without reaching the server.
            /// </summary>
            private readonly EMRepository _server = new EMRepository();
            public CPT SaveCPT(string dfn, string encounterIEN, EMOption option) => new CPT(option.CPTCode, "");
            public SecurityKeyCheck CheckSecurity(IEnumerable<string> keys, IEnumerable<string> parameters) => _server.CheckSecurity(keys, parameters);
            public void DeleteCPT(string vFileIEN) => _server.DeleteCPT(vFileIEN);
            public List<CPT> GetCPTs(string dfn, string encounterIen) => _server.GetCPTs(dfn, encounterIen);
            public string GetLongCPTName(string cpt) => _server.GetLongCPTName(cpt);
            public List<EMOption> GetOptions(string serviceTypeIEN, string serviceLevelIEN, string dfn) => _server.GetOptions(serviceTypeIEN, serviceLevelIEN, dfn);
            public PatientType GetPatientType(string dfn) => _server.GetPatientType(dfn);
            public List<ServiceLevel> GetServiceLevels(string stopCode, string serviceTypeIEN) => _server.GetServiceLevels(stopCode, serviceTypeIEN);
            public List<ServiceType> GetServiceTypes() => _server.GetServiceTypes();
            public string GetStopCode(string encounterIEN) => _server.GetStopCode(encounterIEN);
            public bool HideEmergencyServiceType() => _server.HideEmergencyServiceType();
            public bool HideHospitalServiceType() => _server.HideHospitalServiceType();
        }

        [Fact] public void ViewOnlyUserChangesNothingAndIsToldWhy() => UiThread.Run(ViewOnlyJob);
        private static void ViewOnlyJob()
        {
            // The environment variable stays set for the rest of the process. The reason text
            // joins its three causes with \n.
            Environment.SetEnvironmentVariable("VIM_USER", "79");
            var vm = Open(5, 102);
            Assert.True(vm.ReadOnlyMode);
            Assert.Equal("You have the 'BGOZ VIEW ONLY' security key\nYou do not have the 'PROVIDER' key or the 'BGOZ VCPT EDIT' key\n" +
                "You are a member of the user class 'CLERK' which has been assigned the 'FENBEBEX DISABLE E&M EDITING' parameter", vm.ReadOnlyModeReason);
            // In read-only mode neither change reaches the server: 99283 stays stored and 99284 is
            // not added.
            vm.VisibleEMOptions.First(o => o.CPTCode == "99283").IsActivated = false;
            vm.VisibleEMOptions.First(o => o.CPTCode == "99284").IsActivated = true;
            Assert.Equal(new[] { "99283" }, Saved(5, 102));
        }

        [Fact] public void ShortOrMalformedSecurityReplyDoesNotThrow()
        {
            // The flags 1||1 line up with A|B|C, so the empty middle flag leaves B missing; P
            // reads as set and Q does not. With an empty reply nothing is present, and no index
            // error is thrown.
            var check = new SecurityKeyCheck("A|B|C^P|Q", "1||1|1^1~X");
            Assert.Equal(new[] { "A", "C" }, check.PresentKeys);
            Assert.Equal(new[] { "B" }, check.MissingKeys);
            Assert.True(check.HasParameter("P"));
            Assert.False(check.HasParameter("Q"));
            Assert.False(new SecurityKeyCheck("A^P", "").HasKey("A"));
        }

        [Fact] public void NotifyVemSwitchesVisitAndTheEncounterChangeReloads() => UiThread.Run(NotifyJob);
        private static void NotifyJob()
        {
            var vm = Open(5, 101);
            // The component handles NOTIFY.VEM; GC.KeepAlive keeps it reachable until the job
            // ends, so it is not collected while the pump waits.
            var component = new EHRComponent();
            Session.EventFireRemote("NOTIFY.VEM", "VSIT=102", "");
            // The checks after the pump expect the view model to have reloaded for visit 102 by
            // the time the session's visit changes.
            UiThread.Pump(() => Session.Visit.Ien == 102);
            Assert.Equal("2", vm.SelectedTypeOfService.IEN);
            Assert.Equal(new[] { "99283" }, Codes(vm, true));
            GC.KeepAlive(component);
        }

        [Fact] public void CodesChangedElsewhereUpdateTheChecksAndRefreshReloads() => UiThread.Run(EventsJob);
        private static void EventsJob()
        {
            var vm = Open(5, 101);
            // A code stored by RPC outside the picker reaches it as an event and becomes checked,
            // and deleting it unchecks it.
            var vfile = Session.CallRPCStr("BGOVCPT SET", "101^10212^5^^1");
            UiThread.Pump(() => Codes(vm, true).SequenceEqual(new[] { "99212" }));
            Session.CallRPCStr("BGOVCPT DEL", vfile);
            UiThread.Pump(() => Codes(vm, true).Length == 0);
            Choose(vm, "1", "Office Consultation");
            // After another type is chosen, REFRESH reloads the visit's defaults, type 6 at Office
            // Visit.
            Session.EventFireLocal("REFRESH", "");
            UiThread.Pump(() => vm.SelectedTypeOfService.IEN == "6");
            Assert.Equal("Office Visit", vm.SelectedTypeOfService.SelectedServiceLevel.Name);
        }

        [Fact] public void ColumnLayoutIsSavedForTheUserAndReadBack() => UiThread.Run(ColumnsJob);
        private static void ColumnsJob()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var serializer = new EMPreferenceSerializer();
            // The two RPC names are passed as given; the serializer turns the layout into stored
            // text and back.
            var prefs = new RPMSPreferenceService("BGOVEM GETCOLOR", "BGOVEM COLORDER", RpcClient.Instance, serializer);
            // Nothing saved yet: the default layout, sorted by CPT.
            var layout = prefs.Load();
            Assert.Equal(new[] { "CPT", "DESCRIPTION", "TIME", "HISTORY", "MDM", "AGE", "PAT TYPE" }, layout.Select(p => p.ColumnID));
            // Hides TIME, moves PAT TYPE to index 0 and sets its Sort to -1. Comparing the
            // serialized forms checks that every changed field came back.
            layout[2].Hidden = true;
            layout[6].Index = 0;
            layout[6].Sort = -1;
            prefs.Save(layout);
            Assert.Equal(serializer.Serialize(layout), serializer.Serialize(prefs.Load()));
        }
    }
}
