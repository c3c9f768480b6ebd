using System.Windows.Controls;

namespace Calvelix.Controls.Misc.GenericIcons;

/// <summary>
/// Interaction logic for Person.xaml
/// </summary>
public partial class Person : UserControl
{
    /// <summary>
    /// Builds the icon's visual tree from Person.xaml, and it has no other state.
    /// </summary>
    public Person()
    {
        InitializeComponent();
    }
}
