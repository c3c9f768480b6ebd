using System.Windows;

namespace Calvelix.ModalDialogs
{
    public partial class ModalDialogView : Window
    {
    }
}
