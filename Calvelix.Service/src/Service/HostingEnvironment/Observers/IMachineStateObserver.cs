/*
 * Exposes one read-only flag that tells whether the machine counts as active.
 */
using Calvelix.Service.HostingEnvironment.System;

namespace Calvelix.Service.HostingEnvironment.Observers;

public interface IMachineStateObserver
{
  bool IsActive { get; }
}
