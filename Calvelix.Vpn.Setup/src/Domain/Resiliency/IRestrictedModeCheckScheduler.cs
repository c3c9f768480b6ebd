/*
 * Declares an async start that takes the scheduling interval as a TimeSpan.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency
{
    public interface IRestrictedModeCheckScheduler
    {
        Task Start(TimeSpan scheduleInterval);
    }
}
