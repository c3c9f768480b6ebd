/*
 * Code-behind for the email scam checker button, a Button subclass that only loads its XAML.
 */
using System.Windows.Controls;

namespace TelleRen.AdvancedFeatures.Views
{
    public partial class EmailScamCheckerButtonView : Button
    {
        public EmailScamCheckerButtonView()
        {
            InitializeComponent();
        }
    }
}
