using System.Windows.Controls;

namespace TelleRen.NetProtection.Views
{
    /// <summary>
    /// Sets no Content itself, so it renders empty until Content is assigned.
    /// </summary>
    public class NetProtectionToggleView : UserControl
    {
        public NetProtectionToggleView()
        {
        }
    }
}
