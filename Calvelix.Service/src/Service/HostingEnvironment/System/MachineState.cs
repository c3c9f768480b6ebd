/*
 * Two machine states; Active is first, so it is the default value.
 */
namespace Calvelix.Service.HostingEnvironment.System;

public enum MachineState
{
  Active,
  Inactive
}
