/*
 * Event record carrying one flag, whether the antivirus service is available, with value-based
 * equality.
 */
namespace Calvelix.Domain.Antivirus.Events;

public record AntivirusServiceAvailabilityChanged(bool IsAvailable);
