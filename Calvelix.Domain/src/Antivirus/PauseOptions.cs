/*
 * Antivirus pause choices: three fixed lengths, Manual, and Unpaused; TenMinutes is the default
 * value.
 */
namespace Calvelix.Domain.Antivirus;

public enum PauseOptions
{
    TenMinutes,
    FifteenMinutes,
    OneHour,
    Manual,
    Unpaused
}
