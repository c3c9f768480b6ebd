/*
 * Device state of the web content blocker; None is the enum's default value.
 */
namespace Calvelix.Vpn.Infrastructure.Persistence.Contracts.WebContentBlocker;

public enum WebContentBlockerDeviceState
{
    None,
    Active,
    Error
}
