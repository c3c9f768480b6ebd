/*
 * Offers two read-only views: an asynchronous feature-enabled query, and synchronous enabled and
 * error flags.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Observers;

public interface IWebContentBlockerFeatureObserver
{
    Task<bool> IsWebContentBlockerFeatureEnabled();
}

public interface IWebContentBlockerStateObserver
{
    bool IsEnabled { get; }
    bool HasError { get; }
}
