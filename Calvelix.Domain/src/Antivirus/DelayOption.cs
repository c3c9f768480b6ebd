/*
 * Three antivirus delay lengths; FifteenMinutes is the default value.
 */
namespace Calvelix.Domain.Antivirus;

public enum DelayOption
{
    FifteenMinutes, OneHour, OneDay
}
