/*
 * Attaches a signed-in User to analytics tracking, or detaches it.
 */
using Calvelix.Domain.Authentication;

namespace Calvelix.Infrastructure.Analytics;

public interface IAnalyticsUser
{
    void SetUser(User user);
    void ClearUser();
}
