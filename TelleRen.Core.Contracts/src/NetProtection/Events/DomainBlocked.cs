/*
 * Immutable record holding a blocked domain and the ID and path of its process.
 */
namespace TelleRen.Core.Contracts.NetProtection.Events;

public record DomainBlocked(string Domain, int ProcessId, string ProcessPath);
