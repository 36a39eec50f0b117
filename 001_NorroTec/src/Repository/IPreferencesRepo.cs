/*
 * The grid preference repository's calls, as PreferencesRepo forwards them to its backend.
 */
using NorroTec.Model;

namespace NorroTec.Repository
{
    public interface IPreferencesRepo
    {
        HistoricalColumnSettings GetHistoricalGridConfig();
        void SetHistoricalGridConfig(HistoricalColumnSettings value);
    }
}
