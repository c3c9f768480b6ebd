using System;
using System.Windows;
using System.Windows.Controls;

namespace TelleRen.ContextMenu.Commands.Notifications
{
    public partial class NotificationView : ContentControl
    {
        /// <summary>
        /// Событие, сигнализирующее о запросе закрытия уведомления.
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Конструктор для визуальной модели окна всплывающего сообщения.
        /// </summary>
        ///<remarks>
        /// InitializeComponent вызывает WPF-загрузчик и создаёт элементы в notifications/notificationview.xaml.
        /// </remarks>
        public NotificationView()
        {
            // Markup-defined content exists only after this call.
            InitializeComponent();
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            // With no subscriber this does nothing; the view never closes itself, so the host must
            // remove it.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
