/*
 * Holds the outcome of resolving one threat as a success flag and an optional error. Callers reuse
 * the three shared static instances because both constructors are private.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Features.Quarantine.Resolvers.Models;

public class ResolveResult
{
    private ResolveResult()
    {
        WasSuccess = true;
    }

    private ResolveResult(ResolveError error)
    {
        WasSuccess = false;
        Error = error;
    }
    
    public bool WasSuccess { get; }
    /// <summary>
    /// Null on success; set only by the error constructor.
    /// </summary>
    public ResolveError? Error { get; }
    
    public static ResolveResult Success { get; } = new();
    public static ResolveResult UnknownError { get; } = new(ResolveError.Unknown);
    public static ResolveResult MissingDirectory { get; } = new(ResolveError.MissingDirectory);
}
