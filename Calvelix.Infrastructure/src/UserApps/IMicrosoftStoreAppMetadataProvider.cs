/*
 * Contract that reads Microsoft Store app metadata given the app's directory path.
 */
using Calvelix.Infrastructure.UserApps.Sources.MicrosoftStore.Models;

namespace Calvelix.Infrastructure.UserApps;

public interface IMicrosoftStoreAppMetadataProvider
{
    AppMetadata GetAppMetadata(string appDirectory);
}
