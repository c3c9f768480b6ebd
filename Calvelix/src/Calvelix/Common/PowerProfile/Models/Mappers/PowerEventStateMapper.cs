/*
 * Translates the local power state enum into the service contract enum, mapping each value to its
 * same-named counterpart.
 */
using System;
using ContractPowerState = Calvelix.ServiceContracts.Common.PowerProfile.Models.PowerState;

namespace Calvelix.Common.PowerProfile.Models.Mappers
{
    public static class PowerEventStateMapper
    {
        public static ContractPowerState ToContract(this Common.PowerProfile.Models.PowerState state)
        {
            // Any value other than the three named ones, such as an out-of-range cast, throws
            // ArgumentOutOfRangeException instead of mapping to a default.
            return state switch
            {
                Common.PowerProfile.Models.PowerState.ResumeSuspend => ContractPowerState.ResumeSuspend,
                Common.PowerProfile.Models.PowerState.ResumeAutomatic => ContractPowerState.ResumeAutomatic,
                Common.PowerProfile.Models.PowerState.Suspend => ContractPowerState.Suspend,
                _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
            };
        }
    }
}
