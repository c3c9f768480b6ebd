/*
 * Message record whose Paths string array must be supplied when created.
 */
namespace TelleRen.Scan.Messages;

public record FileDropped
{
    public required string[] Paths { get; init; }
}
