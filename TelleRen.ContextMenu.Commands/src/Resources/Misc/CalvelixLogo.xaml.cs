using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ContextMenu.Commands.Resources.Misc
{
    public partial class CalvelixLogo : UserControl
    {
        /// <summary>
        /// Конструктор логотипа.
        /// InitializeComponent вызывает WPF-загрузчик и создаёт элементы в resources/misc/calvelixlogo.xaml.
        /// </summary>
        public CalvelixLogo()
        {
            // Anything added to this constructor must follow this call to see markup content.
            InitializeComponent();
        }
    }
}
