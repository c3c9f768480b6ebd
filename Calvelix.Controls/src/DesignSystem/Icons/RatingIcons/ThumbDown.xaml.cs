/*
 * Declares an icon control whose content comes entirely from its XAML; the constructor only loads
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Icons.RatingIcons
{
    /// <summary>
    /// Interaction logic for ThumbDown.xaml
    /// </summary>
    public partial class ThumbDown : IconBase
    {
        public ThumbDown()
        {
            InitializeComponent();
        }
    }
}
