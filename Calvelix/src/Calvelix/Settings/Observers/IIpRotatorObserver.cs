using Calvelix.Domain;

namespace Calvelix.Settings.Observers
{
    /// <summary>
    ///     Provides user's desired IP Rotator preference.
    /// </summary>
    public interface IIpRotatorObserver : IInitialization
    {
        /// <summary>
        ///     Gets whether IP Rotator is On.
        /// </summary>
        bool IsOn { get; }
    }
}
