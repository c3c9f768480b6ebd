/*
 * Declares a record with no properties or state of its own.
 */
namespace TelleRen.NetProtection.Models;

public record WebProtectionNotificationContext;
