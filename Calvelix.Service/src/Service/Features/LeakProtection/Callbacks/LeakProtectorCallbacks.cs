/*
 * Holds the two leak-protection hooks, one named for after DHCP protection is applied and one for
 * after WFP protection.
 */
using System.Threading.Tasks;

namespace Calvelix.Service.Features.LeakProtection.Callbacks;

public record LeakProtectorCallbacks
{
    public required LeakProtectorCallback AfterDhcpProtectionAppliedCallback { get; init; }
    public required LeakProtectorCallback AfterWfpProtectionAppliedCallback { get; init; }

    /// <summary>
    /// A single shared no-op set; each callback returns an already completed task, so callers that
    /// await it continue at once.
    /// </summary>
    public static LeakProtectorCallbacks Empty { get; } = new LeakProtectorCallbacks
    {
        AfterDhcpProtectionAppliedCallback = () => Task.CompletedTask,
        AfterWfpProtectionAppliedCallback = () => Task.CompletedTask
    };
}
