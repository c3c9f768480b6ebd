/*
 * Messaging event carrying the required TimeSpan left before protection resumes.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Events;

public record RealtimeResumingSoon : IEvent
{
    public required TimeSpan ResumingIn { get; init; }
}
