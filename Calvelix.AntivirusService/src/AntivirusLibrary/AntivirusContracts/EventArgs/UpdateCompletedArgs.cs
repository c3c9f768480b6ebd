/*
 * Immutable data for a completed update, pairing the updater's result with the UpdateBySystem
 * flag, both fixed at construction.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs
{
    public class UpdateCompletedArgs
    {
        public UpdateCompletedArgs(UpdaterResult result, bool updateBySystem)
        {
            Result = result;
            UpdateBySystem = updateBySystem;
        }
        
        public UpdaterResult Result { get; }
        
        public bool UpdateBySystem { get; }
    }
}
