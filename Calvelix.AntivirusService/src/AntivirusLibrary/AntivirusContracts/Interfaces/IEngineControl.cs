/*
 * Contract for bringing the scanning engine up with a license and tearing it down, with on-access
 * scanning started by a separate call. Each stage has its own initialized flag, a state-change
 * event and a failure event.
 */
using System;
using System.Threading.Tasks;

using Calvelix.AntivirusLibrary.AntivirusContracts.EventArgs;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusLibrary.AntivirusContracts.Interfaces
{
    public interface IEngineControl
    {
        event EventHandler<EngineState> EngineStateChanged;

        event EventHandler<EngineInitializationFailureReason> EngineInitializationFailed;

        event EventHandler<OnAccessState> OnAccessStateChanged;

        event EventHandler<OnAccessInitializationFailedArgs> OnAccessInitializationFailed;

        bool IsInitialized { get; }

        bool IsOnAccessInitialized { get; }

        Task<bool> Initialize(LicenseInformation license);

        Task<bool> InitializeOnAccess();

        Task Uninitialize();
    }
}
