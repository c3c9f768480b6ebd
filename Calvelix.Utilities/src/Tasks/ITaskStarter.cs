/*
 * Declares starting a synchronous action or an async function, plus a separate Forget method for
 * async functions.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Tasks;

public interface ITaskStarter
{
    void Start(Action action);
    void Start(Func<Task> func);
    void Forget(Func<Task> func);
}
