/*
 * On ServiceStarted, records which release is running and when it first started. For a freshly
 * created database, it writes settings marked as a new service. Otherwise it reads the stored
 * settings and writes only when the version differs or the first-start time is missing. The
 * instance subscribes itself in its constructor, so it receives ServiceStarted only if it was
 * created before that event is published.
 */
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.AntivirusService.HostingEnvironment.Options;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.Settings.ProcessManagers;

public partial class ServiceSettingsManager : IHandle<ServiceStarted>
{
    private readonly ServiceOptions _options;
    private readonly IServiceSettingsRepository _serviceSettingsRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly IRelease _release;

    public ServiceSettingsManager(
        ServiceOptions options,
        IEventAggregator eventAggregator,
        IServiceSettingsRepository serviceSettingsRepository,
        IRelease release,
        ITimeProvider timeProvider)
    {
        _options = options;
        _serviceSettingsRepository = serviceSettingsRepository;
        _release = release;
        _timeProvider = timeProvider;

        eventAggregator.Subscribe(this, true);
    }
    
    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        var currentVersion = _release.GetVersion();
        // The version and time are read once, so every value written in this call uses the same
        // timestamp.
        var currentTime = _timeProvider.NowUtc();
        
        // DbExistedOnStartUp being false counts as a new database; the stored settings are not
        // read in that case.
        if (IsNewDatabase())
        {
            await SaveServiceSettings(CreateServiceSettings(isNewService: true,currentVersion, currentTime));
            return;
        }
        
        // The result may be null for an existing database with no settings row, and
        // UpdateServiceSettings handles that case.
        var serviceSettings = await _serviceSettingsRepository.GetServiceSettings();
        var updatedServiceSettings = UpdateServiceSettings(serviceSettings, currentVersion, currentTime);
        
        if (updatedServiceSettings != null)
        {
            await SaveServiceSettings(updatedServiceSettings);
        }
    }

    private bool IsNewDatabase()
    {
        return !_options.DbExistedOnStartUp;
    }

    /// <summary>
    /// The same repository call writes settings both for a new database and for changed settings.
    /// </summary>
    private Task SaveServiceSettings(ServiceSettings settings)
    {
        return _serviceSettingsRepository.UpdateServiceSettings(settings);
    }

    /// <summary>
    /// Returns the settings to store when the version changed since the stored one (or no settings
    /// row exists yet for an existing database), and null when nothing changed.
    /// </summary>
    private static ServiceSettings? UpdateServiceSettings(ServiceSettings? settings, string currentVersion, DateTime currentTime)
    {
        if (settings is null)
        {
            // An existing database without a settings row gets IsNewService set to false.
            return CreateServiceSettings(isNewService: false, currentVersion, currentTime);
        }

        // For example, a stored "1.2" with a start time and a current "1.2" gives null, so nothing
        // is saved. A current "1.3" yields a copy with version "1.3" and the current time.
        if (settings.InitialServiceVersion == currentVersion && settings.CurrentVersionFirstStartTime != null)
        {
            return null;
        }

        // The non-destructive copy keeps IsNewService and all other stored values unchanged.
        return settings with
        {
            InitialServiceVersion = currentVersion,
            CurrentVersionFirstStartTime = currentTime
        };
    }

    private static ServiceSettings CreateServiceSettings(bool isNewService, string initialVersion, DateTime versionStartTime)
    {
        return new ServiceSettings
        {
            IsNewService = isNewService,
            InitialServiceVersion = initialVersion,
            CurrentVersionFirstStartTime = versionStartTime,
        };
    }
}
