// Test stand-ins for the 015 screens and the navigation message that the compiled 015 classes name only
// as navigation targets, and for the base of the compiled 015 screens: the real ones are WPF screens.
using Caliburn.Micro;
using Calvelix.Domain.Analytics;

namespace Calvelix.Application
{
    public abstract class AppScreen(IEventAggregator eventAggregator, IAnalyticsController analyticsController) : Screen
    {
        internal virtual Task InitializeAsync() => Task.CompletedTask;
    }
}

namespace TelleRen.Quarantine.ViewModels
{
    public class QuarantineViewModel : Screen;
}

namespace TelleRen.Scan.ViewModels
{
    public class AntivirusMainViewModel : Screen;
}

namespace Calvelix.Settings.Messages
{
    public class ShowViewMessage
    {
        public static ShowViewMessage ForQuarantine() => new();
    }
}
