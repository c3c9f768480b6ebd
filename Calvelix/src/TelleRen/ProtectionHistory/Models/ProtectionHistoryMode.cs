/*
 * Whether protection history shows a preview or an unlimited set of items.
 */
namespace TelleRen.ProtectionHistory.Models;

public enum ProtectionHistoryMode
{
    Preview,
    Unlimited
}
