/*
 * String constants for disconnect event parameter values, such as "inner_error".
 */
namespace Calvelix.Domain.Analytics.EventsParameters.VpnEvents
{
    public class DisconnectEvents
    {
        public const string InnerError = "inner_error";
        public const string ServiceRunning = "service_running";
    }
}
