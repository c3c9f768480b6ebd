using Calvelix.Messaging;

namespace Calvelix.AntivirusService.HostingEnvironment.Events;

/// <summary>
/// Published by AntivirusServiceStartup once every startup component exists.
/// </summary>
public record ServiceStarted : IEvent;
