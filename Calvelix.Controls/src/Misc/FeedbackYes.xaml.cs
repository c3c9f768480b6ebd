namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for FeedbackYes.xaml
    /// </summary>
    public partial class FeedbackYes
    {
        public FeedbackYes()
        {
            // Builds the visual tree declared in FeedbackYes.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
