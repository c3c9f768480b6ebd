/*
 * The three states realtime protection can be in: off, on or paused.
 */
namespace TelleRen.Core.Contracts.RealtimeProtection.Models;

public enum RealtimeProtectionStatus
{
    Off,
    On,
    Paused
}
