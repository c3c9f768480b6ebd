using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ContextMenu.Commands.Resources.Misc
{
    public partial class Info : UserControl
    {
        /// <summary>
        /// Конструктор иконки information.
        /// InitializeComponent вызывает WPF-загрузчик и создаёт элементы в resources/misc/info.xaml.
        /// </summary>
        public Info()
        {
            // The Root field named in the markup stays null until this call returns.
            InitializeComponent();
        }
    }
}
