/*
 * Database entity for one protection history event, with Payload holding JSON details deserialized
 * according to Type.
 */
using System;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;

namespace TelleRen.Persistence.EntityFramework.Models
{
    public class ProtectionHistoryItem
    {
        public long Id { get; set; }
        public ProtectionHistoryItemType Type { get; set; }
        public string? Payload { get; set; }

        public DateTime Time { get; set; }
    }
}
