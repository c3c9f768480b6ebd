using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Calvelix.Notifications.WebcamProtectionNotifications.Views;

public class WebcamAccessRequestedByUnknownNotificationView : UserControl, IComponentConnector
{
    private bool _contentLoaded;

    public WebcamAccessRequestedByUnknownNotificationView()
    {
        InitializeComponent();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded) return;
        _contentLoaded = true;
        var resourceLocater = new Uri("/Calvelix;V5.8.4.999;component/notifications/webcamprotectionnotifications/views/webcamaccessrequestedbyunknownnotificationview.xaml", UriKind.Relative);
        Application.LoadComponent(this, resourceLocater);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        _contentLoaded = true;
    }
}
