/*
 * Relative time units with separate singular and plural members, plus one for less than a minute.
 */
namespace Calvelix.Application.Resources.Templates;

public enum RelativeTimeUnit
{
    LessThanMinute,
    Minute,
    Minutes,
    Hour,
    Hours,
    Day,
    Days,
    Month,
    Months,
    Year,
    Years
}
