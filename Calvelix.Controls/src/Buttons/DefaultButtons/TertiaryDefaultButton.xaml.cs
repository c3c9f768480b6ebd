/*
 * Loads this button's XAML markup on construction; it derives from TertiaryButton and adds no
 * members of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Buttons.DefaultButtons
{
    /// <summary>
    /// Interaction logic for TertiaryDefaultButton.xaml
    /// </summary>
    public partial class TertiaryDefaultButton : TertiaryButton
    {
        public TertiaryDefaultButton()
        {
            InitializeComponent();
        }
    }
}
