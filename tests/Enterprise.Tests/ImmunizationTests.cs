using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CIA_CSS;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.ViewModel;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using Xunit;

namespace Enterprise.Tests
{
    public class ImmunizationTests
    {
        private static CSS_SessionClass Session => (CSS_SessionClass)new CSS_ServerClass().Session;

        /// <summary>Answers every question with Yes and keeps the messages shown.</summary>
        private class Answers : IMessageService
        {
            public readonly List<string> Shown = new List<string>();
            public InteractionResult Ask(string message, QuestionType qType, string title = null, bool isWarning = false) { Shown.Add(message); return InteractionResult.Yes; }
            public void ErrorMessage(string message, string title = null) => Shown.Add(title + ": " + message);
            public void ErrorMessage(string message, Exception ex, string title = null) => Shown.Add(title + ": " + message + " " + ex);
            public void InfoMessage(string message, string title = null) => Shown.Add(message);
            public void WarnMessage(string message, string title = null) => Shown.Add(message);
        }

        private static Answers _answers;

        /// <summary>Patient 5 and visit 101 selected, the panel's view model loaded with its forecast.</summary>
        private static MainViewModel Panel()
        {
            MessageService.RegisterService(_answers = new Answers());
            Session.ChangePatient(5);
            Session.ChangeEncounter(101);
            var host = new UserControl();
            host.CreateControl();
            var vm = new MainViewModel(host);
            UiThread.Pump(() => !vm.ForecastBeingRequested);
            return vm;
        }

        [Fact] public void PanelLoadsSecurityRegistriesForecastContraindicationsAndHistory() => UiThread.Run(LoadJob);
        private static void LoadJob()
        {
            var vm = Panel();
            Assert.True(_answers.Shown.Count == 0, string.Join("\n", _answers.Shown));
            Assert.False(vm.ReadOnlyMode);
            Assert.Equal(new[] { "AZ", "NM", "All" }, vm.Registries.Select(r => r.Name));
            Assert.Equal(new[] { "INFLUENZA,NOS" }, vm.Forecast.Items.Select(i => i.VaccineName));
            Assert.Equal("Anaphylaxis", vm.Contraindications.Single().Reaction);
            Assert.Equal(4, vm.ImmunizationHistory.Count);
            Assert.Equal(new[] { "AZ: Not queried" }, vm.RegistryStatuses);
            Assert.Equal(new[] { "NM: Registry connection refused" }, vm.RegistryErrors);
            Assert.Contains(vm.HistoricalConfiguration.ColumnConfigs, c => c.UID == 25 && c.Visible);
        }
    }
}
