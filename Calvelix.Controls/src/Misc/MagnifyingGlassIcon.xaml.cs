namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for MagnifyingGlassIcon.xaml
    /// </summary>
    public partial class MagnifyingGlassIcon
    {
        public MagnifyingGlassIcon()
        {
            InitializeComponent();
        }
    }
}
