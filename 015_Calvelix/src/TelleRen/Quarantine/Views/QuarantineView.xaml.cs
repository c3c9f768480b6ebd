namespace TelleRen.Quarantine.Views
{
    public partial class QuarantineView : System.Windows.Controls.UserControl
    {
    }
}
