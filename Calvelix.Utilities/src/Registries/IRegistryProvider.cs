/*
 * Declares the registry roots and subkeys handed out as IRegistryWrapper instances.
 * NetworkInterfaceTcpIpParameters alone returns a Result and is read-only unless writable is true.
 */
using System;
using FluentResults;

namespace Calvelix.Utilities.Registries;

public interface IRegistryProvider
{
    IRegistryWrapper CurrentUser();

    IRegistryWrapper Users();

    IRegistryWrapper User(string userName);

    IRegistryWrapper LocalMachine();

    IRegistryWrapper CurrentUserSubKey(string name);

    IRegistryWrapper ClassesRoot();

    Result<IRegistryWrapper> NetworkInterfaceTcpIpParameters(Guid networkAdapterId, bool writable = false);
}
