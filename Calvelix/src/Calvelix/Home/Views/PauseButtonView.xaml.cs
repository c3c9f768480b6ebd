using System.Windows.Controls;
using Calvelix.Home.ViewModels;

namespace Calvelix.Home.Views;

public partial class PauseButtonView : UserControl
{
}
