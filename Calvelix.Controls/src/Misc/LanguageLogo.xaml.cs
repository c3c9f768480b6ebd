namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for LanguageLogo.xaml
    /// </summary>
    public partial class LanguageLogo
    {
        public LanguageLogo()
        {
            // Builds the visual tree declared in LanguageLogo.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
