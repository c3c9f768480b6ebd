/*
 * Dialog view based on BaseDialog; its code only loads the markup.
 */
using Calvelix.Controls.DesignSystem.Dialogs;

namespace TelleRen.Exclusions.Views;

public partial class ExcludeWebsiteDialogView : BaseDialog
{
    public ExcludeWebsiteDialogView() => InitializeComponent();
}
