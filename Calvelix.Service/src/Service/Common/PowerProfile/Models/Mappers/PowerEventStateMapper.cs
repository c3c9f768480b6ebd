/*
 * Maps the service-contract PowerState enum to the internal PowerState enum, member by member.
 */
using System;
using Calvelix.ServiceContracts.Common.PowerProfile.Models;

namespace Calvelix.Service.Common.PowerProfile.Models.Mappers;

public static class PowerEventStateMapper
{
    public static PowerState ToInternal(this Calvelix.ServiceContracts.Common.PowerProfile.Models.PowerState state)
    {
        // The unqualified PowerState resolves to the internal enum in the enclosing Models
        // namespace, so the contract type has to be written in full.
        return state switch
        {
            Calvelix.ServiceContracts.Common.PowerProfile.Models.PowerState.ResumeSuspend => PowerState
                .ResumeSuspend,
            Calvelix.ServiceContracts.Common.PowerProfile.Models.PowerState.ResumeAutomatic => PowerState.ResumeAutomatic,
            Calvelix.ServiceContracts.Common.PowerProfile.Models.PowerState.Suspend => PowerState.Suspend,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
}
