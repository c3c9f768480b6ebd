using System.Windows.Controls;

namespace Calvelix.Anonymous.Start.Views;

public partial class StartView : UserControl
{ }
