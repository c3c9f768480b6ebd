/*
 * Serializes web content blocker commands behind one shared `AsyncLock`; both overloads hold the
 * lock until the operation's task completes, so operations passed through them never overlap.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Utilities;

namespace Calvelix.Service.Features.WebContentBlocker.Services;

public class WebContentBlockerCommandCoordinator : IWebContentBlockerCommandCoordinator
{
    private readonly AsyncLock _lock = new ();
    
    public async Task<TResult> Execute<TResult>(Func<Task<TResult>> operation)
    {
        using (await _lock.LockAsync())
        {
            return await operation();
        }
    }

    public async Task Execute(Func<Task> operation)
    {
        using (await _lock.LockAsync())
        {
            await operation();
        }
    }
}
