/*
 * Contract for reading a Microsoft Store app's metadata from its installation directory.
 */
using Calvelix.Utilities.Windows.UserApps.Models;

namespace Calvelix.Utilities.Windows.UserApps.Providers
{
    public interface IMicrosoftStoreAppMetadataProvider
    {
        AppMetadata GetAppMetadata(string appDirectory);
    }
}
