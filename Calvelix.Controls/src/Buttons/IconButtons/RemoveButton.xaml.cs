/*
 * Code-behind for a button whose constructor only loads its XAML-declared content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Buttons.IconButtons;

public partial class RemoveButton : Button
{
    public RemoveButton()
    {
        InitializeComponent();
    }
}
