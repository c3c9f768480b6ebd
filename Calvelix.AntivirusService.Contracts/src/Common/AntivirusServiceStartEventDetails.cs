/*
 * Pairs a fixed event path with a numeric event id as compile-time constants.
 */
namespace Calvelix.AntivirusService.Contracts.Common;

public class AntivirusServiceStartEventDetails {
    public AntivirusServiceStartEventDetails() {
    }

    public const string EventPath = "Application";

    public const int EventId = 48231;
}
