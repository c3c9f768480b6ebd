/*
 * A record with no members, so any two instances compare equal by value.
 */
namespace TelleRen.ProtectionHistory.Messages;

public record ProtectionHistoryChanged;
