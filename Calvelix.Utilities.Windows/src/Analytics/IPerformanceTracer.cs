/*
 * Contract for starting a named performance transaction for an action and returning its handle.
 */
namespace Calvelix.Utilities.Windows.Analytics
{
    public interface IPerformanceTracer
    {
        IPerformanceTransaction Start(string name, string action);
    }
}
