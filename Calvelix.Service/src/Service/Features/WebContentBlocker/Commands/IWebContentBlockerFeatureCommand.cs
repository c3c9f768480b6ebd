namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    /// <summary>
    /// A command of the web content blocker feature: WebContentBlockerMessageBehavior lets it through
    /// only while the feature's experiment is on.
    /// </summary>
    public interface IWebContentBlockerFeatureCommand : IRequest
    {
    }
}
