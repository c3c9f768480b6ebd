/*
 * Base screen that seals Caliburn's activation hook: after base activation it calls ActivateAsync,
 * which subclasses override, and which by default completes at once.
 */
namespace BrivaRia;

using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

public abstract class AppScreen : Screen
{
    protected sealed override async Task OnActivateAsync(CancellationToken token)
    {
        await base.OnActivateAsync(token);

        await this.ActivateAsync();
    }

    internal virtual Task ActivateAsync()
    {
        return Task.FromResult(true);
    }
}
