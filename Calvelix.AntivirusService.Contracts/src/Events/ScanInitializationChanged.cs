/*
 * Event reporting the current scan initialization step, from CheckingDb through Complete.
 */
using Calvelix.AntivirusService.Contracts.Models.FileScanner;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class ScanInitializationChanged
    {
        public InitializationStep CurrentStep { get; set; }
    }
}
