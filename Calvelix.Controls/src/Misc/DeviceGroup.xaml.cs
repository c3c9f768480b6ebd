namespace Calvelix.Controls.Misc
{
    /// <summary>
    /// Interaction logic for DeviceGroup.xaml
    /// </summary>
    public partial class DeviceGroup
    {
        public DeviceGroup()
        {
            // Builds the visual tree declared in DeviceGroup.xaml; it has no settable properties.
            InitializeComponent();
        }
    }
}
