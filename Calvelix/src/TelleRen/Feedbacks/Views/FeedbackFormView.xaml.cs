/*
 * Code-behind for the feedback form dialog; it only loads its XAML.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace TelleRen.Feedbacks.Views;

public partial class FeedbackFormView : BaseDialog
{
    public FeedbackFormView()
    {
        InitializeComponent();
    }
}
