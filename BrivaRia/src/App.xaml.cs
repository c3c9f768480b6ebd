using System.Windows;

namespace BrivaRia;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
}
