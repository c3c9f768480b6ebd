/*
 * Window code-behind whose CloseWindow event handler closes this window through the system
 * command.
 */
namespace BrivaRia;

using System.Windows;

public partial class ShellView : Window
{
    private void CloseWindow(object sender, RoutedEventArgs e)
    {
        SystemCommands.CloseWindow(this);
    }
}
