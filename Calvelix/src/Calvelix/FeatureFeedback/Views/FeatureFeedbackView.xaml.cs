/*
 * Code-behind for a WPF user control whose construction just loads its XAML markup.
 */
using System.Windows.Controls;

namespace Calvelix.FeatureFeedback.Views
{
    public partial class FeatureFeedbackView : UserControl
    {
        public FeatureFeedbackView()
        {
            InitializeComponent();
        }
    }
}
