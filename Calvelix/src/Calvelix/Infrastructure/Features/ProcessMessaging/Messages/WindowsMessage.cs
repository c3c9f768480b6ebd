/*
 * Immutable record holding a message's assembly-qualified type name, message name and content,
 * each required when the record is created.
 */
namespace Calvelix.Infrastructure.Features.ProcessMessaging.Messages;

public record WindowsMessage
{
    public required string AssemblyQualifiedName { get; init; }

    public required string MessageName { get; init; }

    public required string Content { get; init; }
}
