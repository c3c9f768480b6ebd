/*
 * Event listing the trusted apps added and removed in one change, as two arrays.
 */
using Calvelix.AntivirusService.Contracts.Models.Persistence;

namespace Calvelix.AntivirusService.Contracts.Events
{
    public class TrustedAppsChanged
    {
        public TrustedApp[] AddedTrustedApps { get; set; }
        public TrustedApp[] RemoveTrustedApps { get; set; }
    }
}
