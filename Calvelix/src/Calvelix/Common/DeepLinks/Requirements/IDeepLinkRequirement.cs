/*
 * A deep link precondition, checked asynchronously, with a fallback action for when it fails.
 */
namespace Calvelix.Common.DeepLinks.Requirements;

public interface IDeepLinkRequirement
{
    Task<bool> IsSatisfied();
    Task FallbackAction();
}
