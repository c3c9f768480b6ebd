using System.Windows.Controls;

namespace Calvelix.TrayPopUp.Views;

public partial class PersonalizationView : UserControl
{
}
