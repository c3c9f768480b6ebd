/*
 * Constructing this IconBase subclass runs InitializeComponent, which loads its content from the
 * paired XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.NotificationIcons
{
    public partial class SuccessIcon : IconBase
    {
        public SuccessIcon()
        {
            InitializeComponent();
        }
    }
}
