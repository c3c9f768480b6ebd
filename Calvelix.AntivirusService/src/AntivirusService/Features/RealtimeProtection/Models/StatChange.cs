/*
 * Immutable pair of a counter value and its change from the previous value. Next builds the
 * following step: from Start (0, 0), Next(5) gives Value 5 and ChangedBy 5, then Next(8) gives
 * ChangedBy 3.
 */
using System.Diagnostics;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Models;

[DebuggerDisplay("Value: {Value}, Changed by: {ChangedBy}")]
public class StatChange
{
    public StatChange(int value, int changedBy) : this((ulong)value, changedBy)
    {
    }

    private StatChange(ulong value, int changedBy)
    {
        Value = value;
        ChangedBy = changedBy;
    }

    public static StatChange Start { get; } = new StatChange(0, 0);

    public ulong Value { get; }

    public int ChangedBy { get; }

    public StatChange Next(ulong newValue)
    {
        return new StatChange(newValue, (int)(newValue - Value));
    }
}
