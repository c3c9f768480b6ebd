/*
 * Code-behind for a WPF UserControl whose constructor runs nothing beyond the base UserControl
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace Calvelix.HomeTips.Views
{
    /// <summary>
    /// Interaction logic for PositiveRatingFeedbackView.xaml
    /// </summary>
    public partial class PositiveRatingFeedbackView : UserControl
    {
        public PositiveRatingFeedbackView()
        {
        }
    }
}
