/*
 * Two calls taking the selected paths, one starting and one queuing a custom scan.
 */
using System.Collections.Generic;

namespace Calvelix.AntivirusService.Hubs.Interfaces
{
    public interface IContextMenuHub
    {
        void OnStartCustomScan(IEnumerable<string> selectedPaths);
        void OnQueueCustomScan(IEnumerable<string> selectedPaths);
    }
}
