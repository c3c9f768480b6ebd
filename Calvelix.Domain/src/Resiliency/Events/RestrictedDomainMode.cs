/*
 * Carries a RestrictedApiMode value, exposed through CurrentRestrictedApiMode, to whoever receives
 * this object.
 */
namespace Calvelix.Domain.Resiliency.Events;

public class RestrictedDomainMode
{
    public RestrictedDomainMode(RestrictedApiMode currentRestrictedApiMode)
    {
        CurrentRestrictedApiMode = currentRestrictedApiMode;
    }

    public RestrictedApiMode CurrentRestrictedApiMode { get; }
}
