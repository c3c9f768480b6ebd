/*
 * Describes a service monitor; init accessors allow values to be set only during object
 * initialization.
 */
namespace Calvelix.Domain.Settings
{
    public interface IServiceStartUpMonitorOptions
    {
        string ServiceName { get; init; }
        int EventId { get; init; }
        string EventPath { get; init; }
    }
}
