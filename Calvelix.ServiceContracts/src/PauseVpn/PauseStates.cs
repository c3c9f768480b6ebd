/*
 * Numbers five pause states explicitly from 0 to 4, so Disabled is the default value.
 */
namespace Calvelix.ServiceContracts.PauseVpn;

public enum PauseStates
{
  Disabled = 0,
  EnablingPause = 1,
  Paused = 2,
  DisablingDuringPause = 3,
  DisablingAfterPause = 4
}
