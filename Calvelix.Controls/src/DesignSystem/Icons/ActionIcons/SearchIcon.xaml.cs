/*
 * Code-behind for a search icon user control; its constructor only loads the markup content.
 */
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace Calvelix.Controls.DesignSystem.Icons.ActionIcons
{
    public partial class SearchIcon : UserControl
    {
        public SearchIcon()
        {
            InitializeComponent();
        }
    }
}
