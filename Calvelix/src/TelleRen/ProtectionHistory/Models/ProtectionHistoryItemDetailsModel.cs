/*
 * Abstract base record that gives every derived details record a required time that must be set on
 * creation.
 */
using System;

namespace TelleRen.ProtectionHistory.Models
{
    public abstract record ProtectionHistoryItemDetailsModel
    {
        public required DateTime Time { get; init; }
    }
}
