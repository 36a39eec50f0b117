/*
 * Static entry point for the historical grid's column preferences. Each call is timed with
 * PerformanceTrack and passed to one shared IPreferencesRepo, which becomes a PreferencesRepoRpms
 * on first use and can be replaced through Instance.
 */
using NorroTec.Model;
using RENSAVIO.Common.Performance;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.VueCentric;

namespace NorroTec.Repository
{
    public static class PreferencesRepo
    {
        private static IPreferencesRepo _instance;

        public static IPreferencesRepo Instance
        {
            get
            {
                if (_instance == null)
                {
                    LogService.Debug($"Initializing default preference repo of type {typeof(PreferencesRepoRpms).FullName}");
                    if (_instance == null) _instance = new PreferencesRepoRpms();
                }
                return _instance;
            }
            set
            {
                // Logs the old type, the new type and the requesting caller. Assigning null makes
                // the next read create a fresh PreferencesRepoRpms.
                LogService.Debug($"Replacing immunization repo of type '{_instance?.GetType().FullName ?? "[NULL]"}' with instance of type '{value?.GetType().FullName ?? "[NULL]"}' at request of '{Caller.MyCaller()}'");
                _instance = value;
            }
        }

        public static HistoricalColumnSettings GetHistoricalGridConfig()
        {
            using (var t = PerformanceTrack.Track())
            {
                return Instance.GetHistoricalGridConfig();
            }
        }

        public static void SetHistoricalGridConfig(HistoricalColumnSettings value)
        {
            using (var t = PerformanceTrack.Track())
            {
                Instance.SetHistoricalGridConfig(value);
            }
        }
    }
}
