namespace Calvelix.Infrastructure.Features.ProcessMessaging.Messages;

/// <summary>
/// A message that one running copy of the app sends to another. It travels as JSON with its type's
/// assembly-qualified name, and arrives as an event on the receiving copy's event aggregator.
/// </summary>
public interface IProcessMessage
{
}
