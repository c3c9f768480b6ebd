/*
 * Record of service startup state: new-service flag, initial version and the current version's
 * first start time.
 */
namespace TelleRen.Persistence.Contracts.Settings;

public record ServiceSettings
{
    public int Id { get; set; }

    public bool IsNewService { get; set; }

    public string InitialServiceVersion { get; set; }

    public DateTime? CurrentVersionFirstStartTime { get; set; }
}
