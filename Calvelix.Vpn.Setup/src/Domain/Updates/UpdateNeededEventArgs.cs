/*
 * Argument type for AppUpdateManager.AppUpdateNeeded, wrapping the UpdateInfo from a successful
 * update check.
 */
using System;

namespace Calvelix.Domain.Updates
{
    public sealed class UpdateNeededEventArgs : EventArgs
    {
        private readonly UpdateInfo _updateInfo;

        public UpdateNeededEventArgs(UpdateInfo updateInfo)
        {
            _updateInfo = updateInfo;
        }

        public UpdateInfo UpdateInfo => _updateInfo;
    }
}
