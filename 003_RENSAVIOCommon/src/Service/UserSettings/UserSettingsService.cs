/*
 * Reads and writes per-user string settings through a swappable implementation, by default one
 * backed by the registry. Each component maps to a subkey under a fixed base path in
 * HKEY_CURRENT_USER, and each key name is a value name inside it. Failures other than argument
 * validation are logged and never thrown to the caller.
 */
using System;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Extensions;
using Microsoft.Win32;
using System.Collections.Generic;


namespace RENSAVIO.Common.Service.UserSettings
{
    public static class UserSettingsService
    {
        private static IUserSettingsService _instance;
        public static IUserSettingsService Instance
        {
            // The registry implementation is created on first use. Replacing it disposes the
            // previous one when it is disposable.
            get => _instance ?? (_instance = new UserSettingsServiceRegistry());
            set
            {
                if (_instance is IDisposable d) d.TryDispose();
                _instance = value;
            }
        }


        public static string GetValue(string componentName, string keyName, string defaultValue) => Instance.GetValue(componentName, keyName, defaultValue);

        
        public static void SetValue(string componentName, string keyName, string value) => Instance.SetValue(componentName, keyName, value);
    }


    public class UserSettingsServiceRegistry : IUserSettingsService
    {
        private const string BASE_REG = @"Software\GalvoZa\EHR\";
        public string GetValue(string componentName, string keyName, string defaultValue)
        {
            // Null, empty and whitespace-only names are rejected before any registry access.
            if (string.IsNullOrEmpty(componentName?.Trim())) throw new ArgumentException("'componentName' must contain a value");
            if (string.IsNullOrEmpty(keyName?.Trim())) throw new ArgumentException("'keyName' must contain a value");

            RegistryKey reg = null;
            try
            {
                reg = Registry.CurrentUser.OpenSubKey(BASE_REG + componentName);

                // A missing subkey, or a missing value passed through GetValue's default, both
                // give defaultValue.
                if (reg == null) return defaultValue;
                var o = reg.GetValue(keyName, defaultValue);
                // A stored value that is not a string, such as a DWORD, comes back as null rather
                // than the default.
                return o as string; // if not a string, return null
            }
            catch (Exception x)
            {
                // The arguments are attached to the exception data before logging, and control
                // falls through to return defaultValue.
                x.AddDataDict(new Dictionary<string, object> { { nameof(componentName), componentName }, { nameof(keyName), keyName }, { nameof(defaultValue), defaultValue } });
                LogService.Error(x);
            }
            finally
            {
                reg?.Close();
            }

            return defaultValue;
        }

        public void SetValue(string componentName, string keyName, string value)
        {
            if (string.IsNullOrEmpty(componentName?.Trim())) throw new ArgumentException("'componentName' must contain a value");
            if (string.IsNullOrEmpty(keyName?.Trim())) throw new ArgumentException("'keyName' must contain a value");
            RegistryKey reg = null;
            try
            {
                // The subkey is created when missing and opened writable either way.
                reg = Registry.CurrentUser.CreateSubKey(BASE_REG + componentName, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (reg == null)
                {
                    LogService.Error("Unable to get or create registry key '" + BASE_REG + componentName + "'", "Error locating key");
                    return;
                }
                // A null value makes RegistryKey.SetValue throw ArgumentNullException, which is
                // caught and logged like any other failure.
                reg.SetValue(keyName, value);
            }
            catch (Exception x)
            {
                x.AddDataDict(new Dictionary<string, object> { { nameof(componentName), componentName }, { nameof(keyName), keyName }, { nameof(value), value } });
                LogService.Error(x);
            }
            finally
            {
                reg?.Close();
            }
        }
    }
}
