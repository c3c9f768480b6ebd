/*
 * NotSetup is 0, so an unset state reads as not set up.
 */
namespace Calvelix.AntivirusService.Contracts.Setup.Models;

public enum EngineSetupState {
    NotSetup,
    RepairNeeded,
    Setup
}
