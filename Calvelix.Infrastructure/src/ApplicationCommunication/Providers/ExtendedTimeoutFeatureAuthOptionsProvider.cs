/*
 * Supplies named-pipe authentication options: the injected options unchanged, or a copy with a
 * 75-second connection timeout when the experiment's B variant is active. Experiments are read
 * from settings storage on every GetOptions call, so a change in the experiment applies from the
 * next call.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Communication.Internal.Client.NamedPipes.Options;
using Calvelix.Communication.Internal.Client.NamedPipes.Providers;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Experiments;

namespace Calvelix.Infrastructure.ApplicationCommunication.Providers;

public class ExtendedTimeoutFeatureAuthOptionsProvider : IAuthOptionsProvider
{
    private static readonly TimeSpan _extendedTimeout = TimeSpan.FromSeconds(75);

    private readonly NamedPipeAuthenticationOptions _originalOptions;
    private readonly SettingsStorage _settingsStorage;

    public ExtendedTimeoutFeatureAuthOptionsProvider(NamedPipeAuthenticationOptions originalOptions, SettingsStorage settingsStorage)
    {
        _originalOptions = originalOptions;
        _settingsStorage = settingsStorage;
    }

    public async Task<NamedPipeAuthenticationOptions> GetOptions()
    {
        // The experiment lookup is awaited before either branch is chosen, so callers always wait
        // on settings storage.
        return await IsExtendedAuthTimeoutFeatureEnabled()
            ? CreateExtendTimeoutOptions()
            : _originalOptions;
    }

    private async Task<bool> IsExtendedAuthTimeoutFeatureEnabled()
    {
        var experiments = await _settingsStorage.GetExperiments();
        return experiments.HasBVariantOf("feature_windows_extended_auth_timeout");
    }

    private NamedPipeAuthenticationOptions CreateExtendTimeoutOptions()
    {
        // The with expression builds a copy, leaving the injected options intact for the
        // non-experiment branch.
        return _originalOptions with { ConnectionTimeout = _extendedTimeout };
    }
}
