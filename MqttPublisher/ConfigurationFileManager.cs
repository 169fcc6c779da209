/*
 * Reads and writes appSettings values of the program's own config file (LandaDex.dll.config),
 * e.g. LogSettings, so a value the UI changes is kept for the next start.
 */
using System.Configuration;

namespace MqttPublisher
{
    public static class ConfigurationFileManager
    {
        /// <summary>The value of the key, or null when the key is absent.</summary>
        public static string GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>Sets (or adds) the key, saves the file and reloads appSettings.</summary>
        public static void UpdateConfigValue(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
