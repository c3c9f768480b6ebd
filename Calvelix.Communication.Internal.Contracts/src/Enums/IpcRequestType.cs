/*
 * Lists the IPC request kinds; its single member asks for WireGuard status.
 */
namespace Calvelix.Communication.Internal.Contracts.Enums;

public enum IpcRequestType
{
    GetWireguardStatus
}
