/*
 * Message naming the sidebar tab whose onboarding tip should be closed; the tab is all it carries.
 */
using Calvelix.Sidebar;

namespace Calvelix.OverlayOnboarding.Messages
{
    public class CloseOverlayOnboardingTip
    {
        public CloseOverlayOnboardingTip(SidebarWindows aimedTab)
        {
            AimedTab = aimedTab;
        }

        public SidebarWindows AimedTab { get; }
    }
}
