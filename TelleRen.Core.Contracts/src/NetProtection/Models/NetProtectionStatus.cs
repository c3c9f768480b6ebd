/*
 * The three states network protection can be in: off, on or paused.
 */
namespace TelleRen.Core.Contracts.NetProtection.Models;

public enum NetProtectionStatus
{
    Off,
    On,
    Paused
}
