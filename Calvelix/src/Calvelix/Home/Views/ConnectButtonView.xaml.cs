using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.Home.ViewModels;

namespace Calvelix.Home.Views;

public partial class ConnectButtonView : UserControl
{
}
