/*
 * A plain user control whose constructor only loads the content declared in its XAML, with nothing
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Branding.Search
{
    /// <summary>
    /// Interaction logic for SearchLogoLM.xaml
    /// </summary>
    public partial class SearchLogoLM : UserControl
    {
        public SearchLogoLM()
        {
            InitializeComponent();
        }
    }
}
