using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ContextMenu.Commands.Resources.Misc
{
    public partial class CloseButton : UserControl
    {
        /// <summary>
        /// Конструктор класса кнопки закрытия.
        /// InitializeComponent вызывает WPF-загрузчик и создаёт элементы в resources/misc/closebutton.xaml.
        /// </summary>
        public CloseButton()
        {
            // Keep this first: content defined in the markup exists only after it runs.
            InitializeComponent();
        }
    }
}
