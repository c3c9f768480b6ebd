using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.NetProtection.Events;

public record NetProtectionResumingSoon : IEvent
{
    /// <summary>
    /// Time left until protection resumes, as a duration rather than a clock time.
    /// </summary>
    public required TimeSpan ResumingIn { get; init; }
}
