/*
 * Event with an update's result and whether it was a system update.
 */
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class UpdateCompleted
    {
        public UpdaterResult Result { get; set; }
        public bool UpdateBySystem { get; set; }
    }
}
