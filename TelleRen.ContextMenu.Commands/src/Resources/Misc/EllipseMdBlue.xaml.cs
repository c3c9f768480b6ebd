using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ContextMenu.Commands.Resources.Misc
{
    public partial class EllipseMdBlue : UserControl
    {
        /// <summary>
        /// Конструктор синей окружности.
        /// InitializeComponent вызывает WPF-загрузчик и создаёт элементы в resources/misc/ellipsemdblue.xaml.
        /// </summary>
        public EllipseMdBlue()
        {
            // Code that touches markup-defined elements must come after this call, not before it.
            InitializeComponent();
        }
    }
}
