/*
 * Contract for registering an application path under a name for deep links, and removing it by
 * name.
 */
namespace Calvelix.Utilities.Windows.DeepLinks.Registration
{
    public interface IDeepLinksRegistrator
    {
        void Register(string appName, string appPath);
        void Unregister(string appName);
    }
}
