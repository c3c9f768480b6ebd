/*
 * Declares one part of a partial class that derives from LiteDbStorageBase and implements both the
 * user-settings and notification-center storage interfaces.
 */
using LiteDB;
using Calvelix.Domain.AppMode.Models;
using Calvelix.Domain.Customization;
using Calvelix.Domain.Protocol;
using Calvelix.Domain.Requirements;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Storage;

namespace Calvelix.Infrastructure.Settings
{
    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        /// <summary>
        /// Private LiteDB database handle, visible to every part of this partial class.
        /// </summary>
        private LiteDatabase _db;
    }
}
