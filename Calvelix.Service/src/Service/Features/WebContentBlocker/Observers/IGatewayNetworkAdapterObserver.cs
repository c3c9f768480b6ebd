namespace Calvelix.Service.Features.WebContentBlocker.Observers
{
    /// <summary>
    /// The observer that follows the main adapter's address while the filter is on; it is resolved
    /// at start-up and needs no members of its own.
    /// </summary>
    public interface IGatewayNetworkAdapterObserver
    {
    }
}
