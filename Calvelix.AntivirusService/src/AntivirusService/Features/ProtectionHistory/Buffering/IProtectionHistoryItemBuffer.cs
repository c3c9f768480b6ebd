using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using NLog;
using TelleRen.Persistence.Contracts.ProtectionHistory;
using TelleRen.Persistence.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Features.ProtectionHistory.Events;
using Calvelix.AntivirusService.Features.ProtectionHistory.Options;
using Calvelix.Messaging;
using Calvelix.Utilities.Reactive;
using Calvelix.Utilities.Reactive.Scheduling;

namespace Calvelix.AntivirusService.Features.ProtectionHistory.Buffering;

/// <summary>
/// Contract of ProtectionHistoryItemBuffer, as its callers use it.
/// </summary>
public interface IProtectionHistoryItemBuffer
{
    /// <summary>
    /// Returns nothing, so callers cannot tell whether the item was stored. The shown
    /// implementation drops null items and items added after disposal.
    /// </summary>
    void Add(ProtectionHistoryPendingItem item);
}
