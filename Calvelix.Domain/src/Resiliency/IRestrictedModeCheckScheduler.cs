/*
 * Declares one Start call taking a schedule interval and the current network availability.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Resiliency;

public interface IRestrictedModeCheckScheduler
{
    Task Start(TimeSpan scheduleInterval, bool isNetworkAvailable);
}
