/*
 * Contract for an object that raises Finished with a step result and that exposes an Unsubscribe
 * call.
 */
using System;

namespace Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;

public interface IActionFinishedNotifier
{
    public event Action<StepFinishedResult> Finished;

    void Unsubscribe();
}
