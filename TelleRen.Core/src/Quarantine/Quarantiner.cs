using System;
using System.Linq;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;
using NLog;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Core.Contracts.Quarantine.Events;
using TelleRen.Core.EndPointProtection.Clients;

namespace TelleRen.Core.Quarantine;

/// <summary>
/// Removes and restores quarantined files and re-raises the engine's additions as
/// ThreatFileQuarantined.
/// </summary>
public class Quarantiner : IQuarantiner
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IQuarantineClient _quarantineClient;

    public Quarantiner(IQuarantineClient quarantineClient, IQuarantineNotifier quarantineNotifier)
    {
        _quarantineClient = quarantineClient;
        quarantineNotifier.ItemAdded += OnItemAdded;
    }

    public event EventHandler<ThreatFileQuarantined> ItemAdded;

    /// <summary>
    /// A failed removal still counts as done when the item is no longer in the quarantine.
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
            if (items.Any(item => item.QuaItemName == itemId))
            {
                _logger.Error(exception, "Error removing quarantined file");
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The caller adds the restored file to the exclusions itself, so the engine is not asked to.
    /// </summary>
    public async Task<bool> TryRestore(string itemId, string destinationPath)
    {
        try
        {
            await _quarantineClient.Restore(itemId, destinationPath, addToExclusionList: false);
            return true;
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Restore quarantined file failed");
            return false;
        }
    }

    private void OnItemAdded(object sender, QuarantineItem item)
    {
        ItemAdded?.Invoke(this, new ThreatFileQuarantined(item.QuaItemName, item.OriginalPath, item.Sha256));
    }
}
