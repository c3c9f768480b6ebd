/*
 * Disposable performance counter reduced to its NextValue float reading.
 */
namespace Calvelix.Utilities.Diagnostics;

using System;

public interface IPerformanceCounter : IDisposable
{
    float NextValue();
}
