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
}
