namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for FeedbackNo.xaml
    /// </summary>
    public partial class FeedbackNo
    {
        public FeedbackNo()
        {
            // Builds the visual tree declared in FeedbackNo.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
