namespace Calvelix.ServiceContracts.Common;

/// <summary>
/// Client contract of a hub that calls nothing back on its clients.
/// </summary>
public interface IEmptyHubClient
{
}
