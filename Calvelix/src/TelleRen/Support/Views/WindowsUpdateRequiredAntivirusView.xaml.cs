/*
 * Code-behind for a WPF user control with no logic beyond loading its markup.
 */
using TelleRen.Support.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.Support.Views;

public partial class WindowsUpdateRequiredAntivirusView : UserControl
{
    public WindowsUpdateRequiredAntivirusView()
    {
        InitializeComponent();
    }
}
