/*
 * Records which application version last ran against the database when the AppStarting event
 * arrives. If there was no database at startup, it writes a record marked as the initial version
 * without reading anything. Otherwise it reads the stored record and writes a fresh one, marked
 * not initial, when none exists, its version is blank, or it differs from the release version. A
 * matching version leaves storage untouched. Every written record is stamped with the current UTC
 * time from the time provider.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application;
using Calvelix.Domain.Application.Events;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;

namespace Calvelix.Infrastructure.Application.Managers;

public class ApplicationVersionDataManager : IHandle<AppStarting>
{
    private readonly IRelease _release;
    private readonly ITimeProvider _timeProvider;
    private readonly IApplicationVersionDataRepository _applicationVersionDataRepository;
    private readonly AppOptions _appOptions;

    public ApplicationVersionDataManager(IRelease release,
        ITimeProvider timeProvider,
        IApplicationVersionDataRepository applicationVersionDataRepository,
        AppOptions appOptions)
    {
        _release = release;
        _timeProvider = timeProvider;
        _applicationVersionDataRepository = applicationVersionDataRepository;
        _appOptions = appOptions;
    }

    public async Task HandleAsync(AppStarting message, CancellationToken cancellationToken)
    {
        var currentVersion = _release.GetVersion();

        // HadDbOnStartUp being false sends startup down this path, the only place
        // IsInitialApplicationVersion is set to true.
        if (IsNewDatabase())
        {
            var newVersionData = CreateApplicationVersionData(true, currentVersion);
            await _applicationVersionDataRepository.UpdateApplicationVersionData(newVersionData);
            return;
        }

        var existingVersionData = await _applicationVersionDataRepository.GetApplicationVersionData();
        var updatedVersionData = UpdateApplicationVersionData(existingVersionData, currentVersion);

        if (updatedVersionData is not null)
        {
            await _applicationVersionDataRepository.UpdateApplicationVersionData(updatedVersionData);
        }
    }

    private ApplicationVersionData? UpdateApplicationVersionData(ApplicationVersionData? existingVersionData, string currentVersion)
    {
        if (existingVersionData is null)
        {
            return CreateApplicationVersionData(false, currentVersion);
        }

        if (string.IsNullOrWhiteSpace(existingVersionData.ApplicationVersion))
        {
            return CreateApplicationVersionData(false, currentVersion);
        }

        // This is a plain ordinal string comparison. A stored "1.2.0" against a release "1.3.0"
        // yields a new record, "1.3" against "1.3.0" also counts as a change, and a downgrade is
        // written the same way.
        if (existingVersionData.ApplicationVersion != currentVersion)
        {
            return CreateApplicationVersionData(false, currentVersion);
        }

        // Null tells HandleAsync to skip the write, so LastUpdateDate only moves when the version
        // changes.
        return null;
    }

    private bool IsNewDatabase()
    {
        return !_appOptions.HadDbOnStartUp;
    }

    private ApplicationVersionData CreateApplicationVersionData(bool isNewApplication, string applicationVersion)
    {
        return new ApplicationVersionData
        {
            IsInitialApplicationVersion = isNewApplication,
            ApplicationVersion = applicationVersion,
            LastUpdateDate = _timeProvider.NowUtc()
        };
    }
}
