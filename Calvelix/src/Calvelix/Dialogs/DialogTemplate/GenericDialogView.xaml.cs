/*
 * Code-behind for a generic BaseDialog view; its constructor only loads the XAML-defined content.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Controls.DesignSystem.Dialogs;

namespace Calvelix.Dialogs.DialogTemplate;

public partial class GenericDialogView : BaseDialog
{
    public GenericDialogView()
    {
        InitializeComponent();
    }
}
