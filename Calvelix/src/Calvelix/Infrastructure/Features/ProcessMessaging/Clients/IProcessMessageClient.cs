/*
 * Sends IProcessMessage values to another app instance and subscribes an async handler for a
 * process handle, reporting each outcome as a Result.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.Features.ProcessMessaging.Messages;

namespace Calvelix.Infrastructure.Features.ProcessMessaging.Clients;

public interface IProcessMessageClient
{
    Result SendMessageToOtherAppInstance(IProcessMessage message);
    Result Subscribe(nint processHandle, Func<IProcessMessage, Task> messageHandler);
}
