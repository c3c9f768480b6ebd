/*
 * UserControl code-behind with no logic of its own; InitializeComponent builds the visuals from
 * the XAML.
 */
using System.Windows.Controls;

namespace Calvelix.Features.EmailScamChecker.Illustrations;

public partial class EmailScamCheckerInGmail : UserControl
{
    public EmailScamCheckerInGmail()
    {
        InitializeComponent();
    }
}
