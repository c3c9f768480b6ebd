namespace Calvelix.Service.Common.PowerProfile.Models;

/// <summary>
/// The service's own power state, mapped from the contract's by PowerEventStateMapper.
/// </summary>
public enum PowerState
{
    ResumeAutomatic,
    ResumeSuspend,
    Suspend
}
