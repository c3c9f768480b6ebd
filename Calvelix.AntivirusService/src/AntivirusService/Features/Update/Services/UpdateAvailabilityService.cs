namespace Calvelix.AntivirusService.Features.Update.Services;

/// <summary>
/// Registered by ContainerConfig (AsImplementedInterfaces, single instance). Nothing in the service
/// resolves it and no file names a member of it, so it holds none.
/// </summary>
public class UpdateAvailabilityService
{
}
