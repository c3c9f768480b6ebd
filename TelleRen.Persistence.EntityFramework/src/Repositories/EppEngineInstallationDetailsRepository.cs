using Microsoft.EntityFrameworkCore;
using TelleRen.Persistence.Contracts.Common;
using TelleRen.Persistence.Contracts.Options;

namespace TelleRen.Persistence.EntityFramework.Repositories;

/// <summary>
/// Keeps one row with the last engine installation outcome.
/// </summary>
public class EppEngineInstallationDetailsRepository(PersistenceOptions persistenceOptions) : SettingsRepositoryBase<EppEngineInstallationDetails>(persistenceOptions), IEppEngineInstallationDetailsRepository
{
    public async Task<EppEngineInstallationDetails> GetLastEngineInstallationDetails()
    {
        return await GetSettings();
    }

    /// <summary>
    /// Only InstallationExitCode and FinishedAt are copied from the argument. Its Id is ignored, so the stored
    /// row keeps its own key and the argument is never attached.
    /// </summary>
    public async Task SetEngineInstallationDetails(EppEngineInstallationDetails eppEngineInstallationDetails)
    {
        await Execute(async settings =>
        {
            var eppEngineDetails = await settings.FirstOrDefaultAsync() ?? new EppEngineInstallationDetails();

            eppEngineDetails.InstallationExitCode = eppEngineInstallationDetails.InstallationExitCode;
            eppEngineDetails.FinishedAt = eppEngineInstallationDetails.FinishedAt;

            // Id 0 marks the freshly created row, which must be added rather than updated.
            if (eppEngineDetails.Id == 0)
            {
                await settings.AddAsync(eppEngineDetails);
            }
            else
            {
                settings.Update(eppEngineDetails);
            }
        });
    }
}
