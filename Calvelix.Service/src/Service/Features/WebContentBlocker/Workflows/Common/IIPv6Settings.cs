namespace Calvelix.Service.Features.WebContentBlocker.Workflows.Common;

/// <summary>
/// Marks a context that the IPv6 enable and disable steps accept; they read the adapters from the repository, not from the context.
/// </summary>
public interface IIPv6Settings
{
}
