/*
 * Reports whether a named service is available to connect to.
 */
namespace Calvelix.Communication.Internal.Client.Common;

public interface IServiceAvailabilityChecker
{
    bool IsServiceAvailable(string serviceName);
}
