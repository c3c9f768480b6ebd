/*
 * Code-behind for the account registration view, which only builds its XAML-defined components.
 */
using System.Windows;

namespace Calvelix.Anonymous.Authentication.Views
{
	public partial class RegisterAccountView
	{
		public RegisterAccountView()
		{
			InitializeComponent();
		}
	}
}
