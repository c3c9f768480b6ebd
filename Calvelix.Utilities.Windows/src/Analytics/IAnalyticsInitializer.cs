/*
 * Contract for starting an analytics backend; AppCenterManager implements it by starting App
 * Center when enabled.
 */
namespace Calvelix.Utilities.Windows.Analytics
{
    public interface IAnalyticsInitializer
    {
        void Initialize();
    }
}
