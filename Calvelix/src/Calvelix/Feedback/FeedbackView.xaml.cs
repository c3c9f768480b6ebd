using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Feedback;

public partial class FeedbackView : BaseDialog
{
}
