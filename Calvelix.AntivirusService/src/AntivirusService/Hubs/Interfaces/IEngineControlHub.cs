/*
 * Pushes engine state changes and requests the license.
 */
using Calvelix.AntivirusLibrary.AntivirusContracts;

namespace Calvelix.AntivirusService.Hubs.Interfaces
{
    public interface IEngineControlHub
    {
        void OnEngineStatusChanged(EngineState state);
        void GetLicense();
    }
}
