/*
 * Contract for reading and writing per-component user setting values by key name.
 */
namespace RENSAVIO.Common.Service.UserSettings
{
    public interface IUserSettingsService
    {
        string GetValue(string componentName, string keyName, string defaultValue);
        void SetValue(string componentName, string keyName, string value);
    }
}
