/*
 * Net protection states, implicitly numbered Off=0, On=1, Paused=2 in declaration order.
 */
namespace TelleRen.Persistence.Contracts.NetProtection;

public enum NetProtectionStatus
{
  Off,
  On,
  Paused
}
