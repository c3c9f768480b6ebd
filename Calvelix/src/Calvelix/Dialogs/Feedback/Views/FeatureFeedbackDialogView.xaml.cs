using System.Diagnostics.CodeAnalysis;
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.Feedback.Views;

public partial class FeatureFeedbackDialogView : BaseDialog
{
    /// <summary>
    /// Without InitializeComponent the XAML content never loads and named elements stay null.
    /// </summary>
    public FeatureFeedbackDialogView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// A reason's check box changes the model itself; Send's state follows only when the view model
    /// is told.
    /// </summary>
    private void OnReasonClick(object sender, System.Windows.RoutedEventArgs e)
    {
        (DataContext as ViewModels.FeatureFeedbackDialogViewModel)?.OnSelectedReasonUpdated();
    }
}
