/*
 * Declares an asynchronous wait bounded by a given timeout.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Timing;

public interface IAwaiter
{
    Task WaitFor(TimeSpan timeout);
}
