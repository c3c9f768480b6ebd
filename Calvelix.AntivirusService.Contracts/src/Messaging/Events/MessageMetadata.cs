namespace Calvelix.AntivirusService.Contracts.Messaging.Events;

/// <summary>
/// The null! initializers only silence warnings; properties left unset are still null at runtime.
/// </summary>
public class MessageMetadata
{
    /// <summary>
    /// Gets or sets an assembly qualified name of the message.
    /// </summary>
    public string AssemblyQualifiedName { get; set; } = null!;

    /// <summary>
    /// Gets or sets a message name. A display friendly name of the message.
    /// </summary>
    public string MessageName { get; set; } = null!;
}
