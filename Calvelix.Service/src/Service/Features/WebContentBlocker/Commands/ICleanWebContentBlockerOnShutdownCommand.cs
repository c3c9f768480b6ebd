namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    /// <summary>
    /// The shutdown clean-up command; it is not a feature command, so it runs whatever the feature's
    /// experiment says.
    /// </summary>
    public interface ICleanWebContentBlockerOnShutdownCommand : IRequest
    {
    }
}
