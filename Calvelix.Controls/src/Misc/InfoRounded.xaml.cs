namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for InfoRounded.xaml
    /// </summary>
    public partial class InfoRounded
    {
        public InfoRounded()
        {
            // Builds the visual tree declared in InfoRounded.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
