using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.RatingIcons
{
    /// <summary>
    /// Interaction logic for ThumbUp.xaml
    /// </summary>
    public partial class ThumbUp : IconBase
    {
        public ThumbUp()
        {
            // Without this call the icon has no content to draw.
            InitializeComponent();
        }
    }
}
