/*
 * Code-behind for a WPF UserControl whose content is drawn by its XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Controls.DesignSystem.Illustrations.Features.EmailScamChecker;

public partial class EmailScamCheckerInGmailDM : UserControl
{
    public EmailScamCheckerInGmailDM()
    {
        // Builds the visual tree defined in the XAML.
        InitializeComponent();
    }
}
