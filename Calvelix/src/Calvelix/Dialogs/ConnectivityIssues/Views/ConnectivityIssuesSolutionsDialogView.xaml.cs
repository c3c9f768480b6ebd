#region

using System.Windows;
using Calvelix.Controls.DesignSystem.Dialogs;

#endregion

namespace Calvelix.Dialogs.ConnectivityIssues.Views
{
	
	/// <summary>
	/// The view has no code-behind logic. The layout and bindings live in the XAML.
	/// </summary>
	public partial class ConnectivityIssuesSolutionsDialogView : BaseDialog
    {
	}
}
