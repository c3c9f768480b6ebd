/*
 * Applies the stored OS auto-start settings through a controller and tells subscribers what was
 * applied. SetAutoStart reads the auto-start and start-minimized values from SettingsStorage, then
 * enables or disables auto-start and raises OnAutoStartChanged with both values.
 * GetAutoStartEnabled asks the controller directly, so it reports the system's current state
 * rather than the stored setting.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Domain.Settings.Events.EventArguments;

namespace Calvelix.Domain.Settings
{
    public class AppOsAutoStartManager : IAppOsAutoStartManager
    {
        private readonly IOsAutoStartController _autoStartController;
        private readonly SettingsStorage _settings;

        public AppOsAutoStartManager(IOsAutoStartController autoStartController, SettingsStorage settings)
        {
            _autoStartController = autoStartController;
            _settings = settings;
        }

        public event EventHandler<AutoStartStatusEventArgs> OnAutoStartChanged;

        public bool GetAutoStartEnabled()
        {
            return _autoStartController.IsAutoStartEnabled();
        }

        public async Task SetAutoStart()
        {
            var isOn = await _settings.GetOsAutoStart();
            var startMinimized = await _settings.GetStartMinimized();
            if (isOn)
            {
                _autoStartController.EnableAutoStart(startMinimized);
                OnAutoStartChanged?.Invoke(this, new AutoStartStatusEventArgs(true, startMinimized));
            }
            else
            {
                _autoStartController.DisableAutoStart();
                // The start-minimized value is still reported here, even though DisableAutoStart
                // does not receive it.
                OnAutoStartChanged?.Invoke(this, new AutoStartStatusEventArgs(false, startMinimized));
            }
        }
    }
}
