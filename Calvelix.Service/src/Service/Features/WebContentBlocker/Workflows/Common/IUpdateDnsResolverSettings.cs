namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

/// <summary>
/// Marks a context that the resolver update step accepts; the step takes the resolver from the DNS server provider, not from the context.
/// </summary>
public interface IUpdateDnsResolverSettings
{
}
