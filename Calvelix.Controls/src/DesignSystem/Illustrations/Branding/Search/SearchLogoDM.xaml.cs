/*
 * A plain user control that only loads its XAML-declared content and adds no properties or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Branding.Search
{
    /// <summary>
    /// Interaction logic for SearchLogoDM.xaml
    /// </summary>
    public partial class SearchLogoDM : UserControl
    {
        public SearchLogoDM()
        {
            InitializeComponent();
        }
    }
}
