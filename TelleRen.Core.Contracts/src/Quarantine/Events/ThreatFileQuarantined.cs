/*
 * Carries an id, the original path and a string named Sha256 for a quarantined file; all three
 * stay settable after construction.
 */
namespace TelleRen.Core.Contracts.Quarantine.Events;

public class ThreatFileQuarantined
{
    public ThreatFileQuarantined(string id, string originalPath, string sha256)
    {
        Id = id;
        OriginalPath = originalPath;
        Sha256 = sha256;
    }

    public string Id { get; set; }
    public string OriginalPath { get; set; }
    public string Sha256 { get; set; }
}
