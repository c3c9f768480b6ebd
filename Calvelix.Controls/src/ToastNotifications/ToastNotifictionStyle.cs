/*
 * Three toast styles; Regular is first, so it is the default value.
 */
using System.Windows;

namespace Calvelix.Controls.ToastNotifications;

public enum ToastNotifictionStyle {
    Regular,
    Inverted,
    Attention
}
