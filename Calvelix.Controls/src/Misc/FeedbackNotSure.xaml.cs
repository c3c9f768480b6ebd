namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for FeedbackNotSure.xaml
    /// </summary>
    public partial class FeedbackNotSure
    {
        public FeedbackNotSure()
        {
            // Builds the visual tree declared in FeedbackNotSure.xaml; it has no settable
            // properties.
            InitializeComponent();
        }
    }
}
