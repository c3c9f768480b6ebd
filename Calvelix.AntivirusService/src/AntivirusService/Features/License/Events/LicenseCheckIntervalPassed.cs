/*
 * Marker event with no data; publishing it asks for a new licence-expiry check.
 */
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.License.Events;

public class LicenseCheckIntervalPassed : IEvent { }
