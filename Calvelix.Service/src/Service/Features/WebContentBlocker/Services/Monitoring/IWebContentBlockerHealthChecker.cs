/*
 * Performs one asynchronous state check that the caller can cancel through its token.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Services.Monitoring;

public interface IWebContentBlockerHealthChecker
{
    Task CheckState(CancellationToken cancellationToken);
}
