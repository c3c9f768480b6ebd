/*
 * Contract for updates: StartOrGetCurrentUpdateTask either begins an update or hands back the one
 * already running, and OnUpdateComplete reports the outcome.
 */
using System;

using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusLibrary.Update;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    public interface IUpdater
    {
        event EventHandler<UpdateCompletedArgs> OnUpdateComplete;

        bool IsUpdating();

        UpdateTask StartOrGetCurrentUpdateTask(string licensePath, bool updateBySystem);
    }
}
