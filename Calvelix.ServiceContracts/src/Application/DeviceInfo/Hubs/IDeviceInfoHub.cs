/*
 * Declares one client-to-server invoke that takes a device id to add and returns a device id
 * string.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.Application.DeviceInfo.Hubs;

public interface IDeviceInfoHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<string> GetOrAddDeviceId(string deviceIdToAdd);
}
