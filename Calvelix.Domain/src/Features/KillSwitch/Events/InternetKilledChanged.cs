/*
 * Record with a settable flag telling whether internet access is killed.
 */
namespace Calvelix.Domain.Features.KillSwitch.Events;

public record InternetKilledChanged
{
    public bool IsKilled { get; set; }
}
