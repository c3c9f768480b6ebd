namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for HelpWoman.xaml
    /// </summary>
    public partial class HelpWoman
    {
        public HelpWoman()
        {
            // Builds the visual tree declared in HelpWoman.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
