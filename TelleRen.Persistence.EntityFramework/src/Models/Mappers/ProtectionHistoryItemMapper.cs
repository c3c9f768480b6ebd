/*
 * Converts stored protection history rows into the contracts model that code outside persistence
 * receives. ToExternal looks up the row's Type in a static table of factories and runs the factory
 * it finds. Each factory calls one of two helpers. Types without details get a plain external item
 * holding only Id, Type and Time. The rest get a generic item whose Details
 * ProtectionHistoryPayloadSerializer reads from the row's JSON Payload. The table is only read
 * after it is built, so calls share no changing state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.Utilities.Antivirus;
using ProtectionHistoryItemExternal = TelleRen.Persistence.Contracts.ProtectionHistory.Models.ProtectionHistoryItem;

namespace TelleRen.Persistence.EntityFramework.Models.Mappers
{
    /// <summary>
    /// Holds the extension method and its helpers. Inside this namespace the unaliased name
    /// ProtectionHistoryItem resolves to the database entity, while the alias names the contracts
    /// item.
    /// </summary>
    public static class ProtectionHistoryItemMapper
    {
        /// <summary>
        /// Each history type maps to a factory for its external form. Types with no entry are
        /// rejected by ToExternal. MaliciousConnectionBlocked and WebsiteBlocked reuse the details
        /// type of MaliciousAddressBlocked.
        /// </summary>
        private static readonly Dictionary<ProtectionHistoryItemType, Func<ProtectionHistoryItem, ProtectionHistoryItemExternal>> _itemMapping =
            new()
            {
                {ProtectionHistoryItemType.ScanCancelled, (item) => CreateProtectionHistoryItemExternal(item, ProtectionHistoryItemType.ScanCancelled)},
                {ProtectionHistoryItemType.UpdateFailed, (item) => CreateProtectionHistoryItemExternal(item, ProtectionHistoryItemType.UpdateFailed)},
                {ProtectionHistoryItemType.ScanCompleted,  (item) => CreateProtectionHistoryItemExternal<ScanCompletedProtectionHistoryDetails>(item, ProtectionHistoryItemType.ScanCompleted)},
                {ProtectionHistoryItemType.ScheduledScanStatusChanged, (item) => CreateProtectionHistoryItemExternal<ScheduledScanStatusChangedProtectionHistoryDetails>(item, ProtectionHistoryItemType.ScheduledScanStatusChanged)},
                {ProtectionHistoryItemType.RealtimeProtectionStatusChanged, (item) => CreateProtectionHistoryItemExternal<RealtimeProtectionStatusChangedProtectionHistoryDetails>(item, ProtectionHistoryItemType.RealtimeProtectionStatusChanged)},
                {ProtectionHistoryItemType.NetProtectionStatusChanged, (item) => CreateProtectionHistoryItemExternal<NetProtectionStatusChangedProtectionHistoryDetails>(item, ProtectionHistoryItemType.NetProtectionStatusChanged)},
                {ProtectionHistoryItemType.WebcamProtectionStatusChanged, (item) => CreateProtectionHistoryItemExternal<WebcamProtectionStatusChangedProtectionHistoryDetails>(item, ProtectionHistoryItemType.WebcamProtectionStatusChanged)},
                {ProtectionHistoryItemType.ThreatFound, (item) => CreateProtectionHistoryItemExternal<ThreatFoundProtectionHistoryDetails>(item, ProtectionHistoryItemType.ThreatFound)},
                {ProtectionHistoryItemType.MaliciousAddressBlocked, (item) => CreateProtectionHistoryItemExternal<MaliciousAddressBlockedProtectionHistoryDetails>(item, ProtectionHistoryItemType.MaliciousAddressBlocked)},
                {ProtectionHistoryItemType.MaliciousDownloadBlocked, (item) => CreateProtectionHistoryItemExternal<MaliciousDownloadBlockedProtectionHistoryDetails>(item, ProtectionHistoryItemType.MaliciousDownloadBlocked)},
                {ProtectionHistoryItemType.MaliciousConnectionBlocked, (item) => CreateProtectionHistoryItemExternal<MaliciousAddressBlockedProtectionHistoryDetails>(item, ProtectionHistoryItemType.MaliciousConnectionBlocked)},
                {ProtectionHistoryItemType.WebcamAccessBlocked, (item) => CreateProtectionHistoryItemExternal<WebcamAccessBlockedProtectionHistoryDetails>(item, ProtectionHistoryItemType.WebcamAccessBlocked)},
                {ProtectionHistoryItemType.UpdateCompleted, (item) => CreateProtectionHistoryItemExternal<UpdateCompletedProtectionHistoryDetails>(item, ProtectionHistoryItemType.UpdateCompleted)},
                {ProtectionHistoryItemType.AntivirusInstalled, (item) => CreateProtectionHistoryItemExternal(item, ProtectionHistoryItemType.AntivirusInstalled)},
                {ProtectionHistoryItemType.AntivirusRepaired, (item) => CreateProtectionHistoryItemExternal(item, ProtectionHistoryItemType.AntivirusRepaired)},
                {ProtectionHistoryItemType.WebsiteBlocked, (item) => CreateProtectionHistoryItemExternal<MaliciousAddressBlockedProtectionHistoryDetails>(item, ProtectionHistoryItemType.WebsiteBlocked)},
            };

        /// <summary>
        /// Maps one stored row to its external form by dispatching on item.Type. For example, a
        /// ThreatFound row yields a
        /// ProtectionHistoryItem&lt;ThreatFoundProtectionHistoryDetails&gt; whose Details come from
        /// deserializing that row's Payload.
        /// </summary>
        public static ProtectionHistoryItemExternal ToExternal(this ProtectionHistoryItem item)
        {
            // A Type with no table entry fails here rather than producing an item without details.
            if (!(_itemMapping.TryGetValue(item.Type, out var mapper)))
            {
                throw new InvalidEnumArgumentException($"Unexpected {nameof(ProtectionHistoryItemType)}: {item.Type}");
            }

            // Each factory sets Type from its own key, so the result's Type always equals
            // item.Type. This holds even for types that share a details class: a WebsiteBlocked
            // row stays WebsiteBlocked while its Details are
            // MaliciousAddressBlockedProtectionHistoryDetails.
            return mapper(item);
        }



        /// <summary>
        /// Used for ScanCancelled, UpdateFailed, AntivirusInstalled and AntivirusRepaired, and any
        /// Payload on those rows is ignored.
        /// </summary>
        private static ProtectionHistoryItemExternal CreateProtectionHistoryItemExternal(ProtectionHistoryItem item, ProtectionHistoryItemType type)
        {
            return new ProtectionHistoryItemExternal { Id = item.Id, Type = type,  Time = item.Time};
        }

        /// <summary>
        /// T picks the details class that Payload is deserialized into. There is no catch, so
        /// whatever FromJson returns or throws for a malformed or null Payload passes straight to
        /// the caller of ToExternal.
        /// </summary>
        private static ProtectionHistoryItemExternal CreateProtectionHistoryItemExternal<T>(ProtectionHistoryItem item, ProtectionHistoryItemType type)
        {
            // The generic contracts item is returned as the external base type. It differs from
            // the plain helper's result only by carrying Details.
            return new ProtectionHistoryItem<T>
            {
                Id = item.Id,
                Type = type,
                Time = item.Time,
                Details = ProtectionHistoryPayloadSerializer.FromJson<T>(item.Payload) 
            };
        }
    }
}
