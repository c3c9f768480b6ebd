using Calvelix.AntivirusService.HostingEnvironment.System;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.HostingEnvironment.Events;

/// <summary>
/// Published by AntivirusService when Topshelf reports a suspend (Inactive) or an automatic resume (Active).
/// </summary>
public record PowerEvent(MachineState PowerState) : IEvent;
