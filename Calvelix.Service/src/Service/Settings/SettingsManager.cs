/*
 * Reads and writes the kill switch flag through an injected settings storage.
 */
using System;

namespace Calvelix.Service.Settings
{
    public class SettingsManager
    {
        private readonly ISettingsStorage _storage;

        public SettingsManager(ISettingsStorage storage)
        {
            _storage = storage;
        }

        public void SaveKillSwitchEnabled(bool isInternetKillEnabled)
        {
            SaveSetting(s => s.IsKillSwitchEnabled = isInternetKillEnabled);
        }

        public bool IsKillSwitchEnabled()
        {
            return _storage.Get().IsKillSwitchEnabled;
        }

        /// <summary>
        /// The whole stored settings object is loaded, one field is changed by the action, and all
        /// of it is saved back, so other settings keep their stored values.
        /// </summary>
        private void SaveSetting(Action<ServiceSettings> action)
        {
            var settings = _storage.Get();
            action(settings);
            _storage.Save(settings);
        }
    }
}
