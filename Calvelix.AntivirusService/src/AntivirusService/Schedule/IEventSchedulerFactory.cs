/*
 * Creates an event scheduler for an interval, or starts one at once; the new() constraint lets
 * events be built without arguments.
 */
using System;

using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Schedule
{
    public interface IEventSchedulerFactory
    {
        void StartNew<T>(TimeSpan interval) where T : class, IEvent, new();

        IEventScheduler CreateNew<T>(TimeSpan interval) where T : class, IEvent, new();
    }
}
