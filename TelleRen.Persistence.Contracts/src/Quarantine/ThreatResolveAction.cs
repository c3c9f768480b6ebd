/*
 * Threat resolution actions, implicitly numbered None=0, Delete=1, Restore=2.
 */
namespace TelleRen.Persistence.Contracts.Quarantine
{
    public enum ThreatResolveAction
  {
    None,
    Delete,
    Restore
  }
}
