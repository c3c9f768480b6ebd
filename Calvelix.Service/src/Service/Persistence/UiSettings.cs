/*
 * Flags recording which one-time UI notices have already been shown.
 */
namespace Calvelix.Service.Persistence;

public class UiSettings
{
    public bool WasKillSwitchExplained { get; set; }

    public bool WasIpRotatorInfoShown { get; set; }

    public bool WasBackgroundServiceWarningShown { get; set; }

}
