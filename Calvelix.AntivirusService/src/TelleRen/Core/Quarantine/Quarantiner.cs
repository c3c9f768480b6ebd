/*
 * Puts a quarantine client and a quarantine notifier behind the quarantine contract. Remove and
 * restore requests go to the client, and the results come back as booleans instead of exceptions.
 * Items that the notifier reports as added are raised again as contract ItemAdded events, carrying
 * the item name and the original path. The notifier subscription is made once, in the constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.EndPointProtection.Clients;
using TelleRen.Core.EndPointProtection.Notifiers;

namespace TelleRen.Core.Quarantine
{
    public class Quarantiner : Contracts.Quarantine.IQuarantiner
    {
        private static readonly ILogger _Logger = LogManager.GetCurrentClassLogger();

        private readonly IQuarantineClient _quarantineClient;
        private readonly IQuarantineNotifier _quarantineNotifier;

        private EventHandler<Contracts.Quarantine.Events.ThreatFileQuarantined> _itemAdded;

        public event EventHandler<Contracts.Quarantine.Events.ThreatFileQuarantined> ItemAdded
        {
            add => _itemAdded += value;
            remove => _itemAdded -= value;
        }

        public Quarantiner(IQuarantineClient quarantineClient, IQuarantineNotifier quarantineNotifier)
        {
            _quarantineClient = quarantineClient;
            _quarantineNotifier = quarantineNotifier;
            // The subscription is made here so that notifier events are forwarded as soon as the
            // instance exists.
            _quarantineNotifier.ItemAdded += QuarantineNotifierOnItemAdded;
        }

        /// <summary>
        /// When removal throws, the item list is checked: the call returns false only if an item
        /// whose QuaItemName equals itemId is still listed. Otherwise it returns true, treating the
        /// item as already gone. If GetItems itself throws, that exception reaches the caller.
        /// </summary>
        public async Task<bool> TryRemove(string itemId)
        {
            try
            {
                await _quarantineClient.Remove(itemId);
                return true;
            }
            catch (Exception exception)
            {
                var items = await _quarantineClient.GetItems();
                if (items.Any(i => i.QuaItemName == itemId))
                {
                    _Logger.Error(exception, "Error removing quarantined file");
                    return false;
                }

                return true;
            }
        }

        public async Task<bool> TryRestore(string itemId)
        {
            try
            {
                // The second argument is passed as true, and any exception is logged and reported
                // as false.
                await _quarantineClient.Restore(itemId, true);
                return true;
            }
            catch (Exception exception)
            {
                _Logger.Error(exception, "Restore quarantined file failed");
                return false;
            }
        }

        private void QuarantineNotifierOnItemAdded(object sender, QuarantineItem e)
        {
            // The null-conditional invoke skips raising the event when no handler is attached.
            _itemAdded?.Invoke(this, new Contracts.Quarantine.Events.ThreatFileQuarantined(e.QuaItemName, e.OriginalPath));
        }
    }
}
