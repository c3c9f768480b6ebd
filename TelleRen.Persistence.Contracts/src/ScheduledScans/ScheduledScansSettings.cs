/*
 * Settings row with a nullable startup flag, so unset differs from false.
 */
namespace TelleRen.Persistence.Contracts.ScheduledScans;

public class ScheduledScansSettings
{
    public int Id { get; set; }

    public bool? ShouldEnableScheduledScansOnStartUp { get; set; }
}
