// Test stand-ins for the 015 screens and the navigation message that the compiled 015 classes name only
// as navigation targets: the real ones are WPF screens.
using Caliburn.Micro;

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
