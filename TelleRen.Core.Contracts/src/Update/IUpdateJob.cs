/*
 * A running update job: it exposes whether it has finished and can be awaited for its finish
 * details, optionally after a delay.
 */
using System;
using System.Threading.Tasks;

namespace TelleRen.Core.Contracts.Update;

public interface IUpdateJob
{
    public bool IsFinished { get; }

    Task<FinishDetails> WaitUntilFinished();
    Task<FinishDetails> WaitUntilFinishedWithDelay(TimeSpan delay);
}
