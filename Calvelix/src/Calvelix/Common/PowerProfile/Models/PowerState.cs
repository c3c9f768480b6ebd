/*
 * Power transitions distinguished here: two kinds of resume, and suspend.
 */
namespace Calvelix.Common.PowerProfile.Models
{
    public enum PowerState
    {
        ResumeAutomatic,
        ResumeSuspend,
        Suspend
    }
}
