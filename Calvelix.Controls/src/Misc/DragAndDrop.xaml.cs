namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for DragAndDrop.xaml
    /// </summary>
    public partial class DragAndDrop
    {
        public DragAndDrop()
        {
            // Builds the visual tree declared in DragAndDrop.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
