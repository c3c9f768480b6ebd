/*
 * WPF window class with an empty constructor and no members of its own.
 */
using System.Windows;

namespace Calvelix.ModalDialogs.AutoConnect
{
    public class AutoconnectErrorModalView : Window
    {
        public AutoconnectErrorModalView()
        {
        }
    }
}
