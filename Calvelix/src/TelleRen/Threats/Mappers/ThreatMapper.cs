/*
 * Converts a quarantine-service threat into the app's own Threat model by copying id, resolve
 * action and type and splitting the path, so C:\scan\bad.exe gives file name bad.exe and extension
 * .exe.
 */
using TelleRen.Threats.Models;
using QuarantineServiceContracts = Calvelix.AntivirusService.Contracts.Quarantine;
using System.IO;

namespace TelleRen.Threats.Mappers
{
    public static class ThreatMapper
    {
        public static Threat ToInternal(this QuarantineServiceContracts.Models.Threat threat)
        {
            return new Threat()
            {
                Id = threat.Id,
                ResolveAction = threat.ResolveAction,
                Type = threat.Type,
                FileExtension = Path.GetExtension(threat.Path),
                FileName = Path.GetFileName(threat.Path)
            };
        }
    }
}
