/*
 * Event record giving the time left before realtime protection resumes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;

public record RealtimeResumingSoon
{
    public RealtimeResumingSoon()
    {
    }

    /// <summary>
    /// Tells the compiler this constructor sets the required ResumingIn.
    /// </summary>
    [SetsRequiredMembers]
    protected RealtimeResumingSoon(RealtimeResumingSoon original)
    {
        ResumingIn = original.ResumingIn;
    }
    
    public required TimeSpan ResumingIn { get; init; }
}
