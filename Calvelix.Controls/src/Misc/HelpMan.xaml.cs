namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for HelpMan.xaml
    /// </summary>
    public partial class HelpMan
    {
        public HelpMan()
        {
            // Builds the visual tree declared in HelpMan.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
