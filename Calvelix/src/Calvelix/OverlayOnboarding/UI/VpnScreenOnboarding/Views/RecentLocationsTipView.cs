using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Calvelix.OverlayOnboarding.UI.VpnScreenOnboarding.Views;

public class RecentLocationsTipView : UserControl, IComponentConnector
{
    private bool _contentLoaded;

    public RecentLocationsTipView()
    {
        InitializeComponent();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded) return;
        _contentLoaded = true;
        var resourceLocater = new Uri("/Calvelix;component/overlayonboarding/ui/vpnscreenonboarding/views/recentlocationstipview.xaml", UriKind.Relative);
        System.Windows.Application.LoadComponent(this, resourceLocater);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "8.0.10.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        _contentLoaded = true;
    }
}
