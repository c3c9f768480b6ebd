/*
 * Memberless record whose type alone is the message, as an IWebContentBlockerFeatureCommand.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record StartWebContentBlockerCommand : IWebContentBlockerFeatureCommand
    {
    }
}
