/*
 * Adds two write paths to SettingsStorage, one for the antivirus reminder and one for user
 * experiments. Each first persists its value through UpdateUserSettingsAsync and then notifies
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.Domain.Antivirus.AntivirusReminder;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings.Interfaces;
using Domain = Calvelix.Domain;
using EventArgs = Calvelix.Domain.Settings.Events.EventArguments;
using Location = Calvelix.Domain.Locations.Location;
using ConfigExperiment = Calvelix.Domain.Experiments.Models.Experiment;
using Calvelix.Domain.Settings.Models;
using Calvelix.Domain.Experiments.Enum;

namespace Calvelix.Domain.Settings
{
    public partial class SettingsStorage : IDedicatedIpSettingsStorage, IMaliciousNetworkDetectionSettingStorage, IPauseVpnSettings
    {
        public async Task OptOfRemindersAntivirusForever(AntivirusReminder reminder)
        {
            await UpdateUserSettingsAsync(settings => settings.AntivirusReminder = reminder);
            // Runs only after the awaited save completes, so a failed save raises no event. The
            // handler expects an Option, so the reminder is converted first.
            AntivirusReminderChange?.Invoke(this, (Option<AntivirusReminder>)reminder);
        }

        public async Task UpdateExperiments(List<ConfigExperiment> userExperiments)
        {
            await UpdateUserSettingsAsync(settings => settings.UserExperiments = userExperiments);
            // Subscribers get the list read back through GetExperiments after the save, not the
            // userExperiments argument itself.
            ExperimentsChanged?.Invoke(this, await GetExperiments());
        }
    }
}
