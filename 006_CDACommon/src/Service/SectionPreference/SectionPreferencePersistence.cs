/*
 * Keeps the user's section preferences between sessions, as JSON in the user's settings.
 */
using Newtonsoft.Json;
using RENSAVIO.Common.Service.UserSettings;

namespace CDACommon.Service.SectionPreference
{
  public static class SectionPreferencePersistence
  {
    private const string Component = "CDACommon";
    private const string Key = "SectionPreferences";

    public static void SavePreferences(UserSectionPreferences preferences)
      => UserSettingsService.SetValue(Component, Key, JsonConvert.SerializeObject(preferences));

    /// <summary>The saved preferences, or the defaults when none were saved.</summary>
    public static UserSectionPreferences LoadPreferences()
    {
      var json = UserSettingsService.GetValue(Component, Key, null);
      return string.IsNullOrEmpty(json) ? new UserSectionPreferences() : JsonConvert.DeserializeObject<UserSectionPreferences>(json);
    }
  }
}
