namespace Calvelix.Messaging;

/// <summary>
/// Provides the ability pass a message to a specific message handler.
/// </summary>
/// <typeparam name="TMessage">Type of message implementing <see cref="IEvent"/> interface</typeparam>
public interface IHandle<in TMessage> where TMessage : class, IEvent
{   
    /// <summary>
    /// Found by reflection through this interface. The returned task is awaited before the next
    /// handler runs.
    /// </summary>
    Task HandleAsync(TMessage message, CancellationToken cancellationToken);
}
