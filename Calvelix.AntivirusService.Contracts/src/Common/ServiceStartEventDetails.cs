/*
 * Holds two constants for a service start event: a numeric event id and a log path.
 */
namespace Calvelix.AntivirusService.Contracts.Common;

public class ServiceStartEventDetails
{
    public const int EventId = 48231;

    public const string EventPath = "Application";
}
