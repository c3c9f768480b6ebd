/*
 * Maps setup step statuses to progress checkbox states as one-to-one pairs, with Succeed becoming
 * Completed. Any value outside the four known statuses throws InvalidEnumArgumentException and
 * carries the raw integer, so a newly added status must be mapped here.
 */
using System.ComponentModel;
using Calvelix.Controls.Misc.Antivirus.Setup;
using TelleRen.Setup.Analytics;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Compatibility;
using Calvelix.Infrastructure.Antivirus.Setup.Models;

namespace TelleRen.Setup.Mappers;

public static class StepStatusMapper
{
    public static ProgressCheckBoxState MapToCheckBoxState(this StepStatus status)
    {
        return status switch
        {
            StepStatus.NotStarted => ProgressCheckBoxState.NotStarted,
            StepStatus.InProgress => ProgressCheckBoxState.InProgress,
            StepStatus.Succeed => ProgressCheckBoxState.Completed,
            StepStatus.Failed => ProgressCheckBoxState.Failed,
            _ => throw new InvalidEnumArgumentException("Invalid enum value", (int)status, typeof(StepStatus))
        };
    }
}
