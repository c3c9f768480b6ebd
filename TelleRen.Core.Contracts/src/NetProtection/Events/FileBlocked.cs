/*
 * Immutable record of a blocked file: URL, size, detection name, content type and process.
 */
namespace TelleRen.Core.Contracts.NetProtection.Events;

public record FileBlocked(
    string Url,
    ulong FileSize,
    string DetectionName,
    string ContentType,
    int ProcessId,
    string ProcessPath);
