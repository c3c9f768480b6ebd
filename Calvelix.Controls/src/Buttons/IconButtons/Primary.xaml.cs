/*
 * Code-behind for the Primary icon button; its constructor only loads the XAML markup.
 */
using System.Windows;

namespace Calvelix.Controls.Buttons.IconButtons
{
    public partial class Primary : IconButton
    {
        public Primary()
        {
            InitializeComponent();
        }
    }
}
