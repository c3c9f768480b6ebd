/*
 * Immutable record of a blocked URL, its array of content categories, and a process.
 */
using TelleRen.Core.Contracts.NetProtection.Models;

namespace TelleRen.Core.Contracts.NetProtection.Events;

public record WebContentBlocked(
    string Url,
    WebContentCategory[] Categories,
    int ProcessId,
    string ProcessPath);
