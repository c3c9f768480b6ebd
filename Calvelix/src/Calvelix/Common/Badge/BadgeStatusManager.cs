using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Badge.Messages;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.Domain;
using Calvelix.Utilities;

namespace Calvelix.Common.Badge;

/// <summary>
/// Publishes each product's badge state for the sidebar: a product's badge shows while any of its
/// triggers is active. Every trigger change publishes the state of that trigger's product; start
/// publishes all of them once.
/// </summary>
public class BadgeStatusManager : IInitialization
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IBadgeTrigger[] _badgeTriggers;

    public BadgeStatusManager(IEventAggregator eventAggregator, IEnumerable<IBadgeTrigger> badgeTriggers)
    {
        _eventAggregator = eventAggregator;
        _badgeTriggers = badgeTriggers.ToArray();

        foreach (var badgeTrigger in _badgeTriggers)
        {
            badgeTrigger.StatusChanged += () => NotifyBadgeStatusChanged(badgeTrigger.Product).Forget();
        }
    }

    public async Task Initialize()
    {
        foreach (var product in _badgeTriggers.Select(t => t.Product).Distinct())
        {
            await NotifyBadgeStatusChanged(product);
        }
    }

    private Task NotifyBadgeStatusChanged(ProductType product)
    {
        return _eventAggregator.PublishOnUIThreadAsync(new BadgeStatusChanged
        {
            IsActive = _badgeTriggers.Any(t => t.Product == product && t.IsActive),
            Product = product,
        });
    }
}
