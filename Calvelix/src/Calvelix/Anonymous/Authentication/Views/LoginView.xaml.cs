/*
 * Code-behind for the login view; the constructor only loads the XAML-defined component tree.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Anonymous.Authentication.ViewModels;

namespace Calvelix.Anonymous.Authentication.Views;

public partial class LoginView
{
    public LoginView()
    {
        InitializeComponent();
    }
}
