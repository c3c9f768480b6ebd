/*
 * Behavior that puts a WebBrowser into silent mode on its first navigation, so pages do not raise
 * script error dialogs. On Navigated it asks the document's COM service provider for the browser
 * object and sets Silent through late binding. A failure there is reported through
 * OnExceptionOccured.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Xaml.Behaviors;

namespace Calvelix.Controls.Misc;

public class WebBrowserScriptErrorsSuppressionBehavior : Behavior<WebBrowser>
{
    /// <summary>
    /// Becomes true after the first handled Navigated event whatever SetSilent's outcome, so each
    /// behavior instance attempts the COM call only once.
    /// </summary>
    private bool _scriptErrorsSuppressed;

    public event EventHandler<WebBrowserExceptionEventArgs> OnExceptionOccured;

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.Navigated += SuppressScriptErrors;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.Navigated -= SuppressScriptErrors;
    }

    private void SuppressScriptErrors(object sender, NavigationEventArgs e)
    {
        if (_scriptErrorsSuppressed)
        {
            return;
        }

        SetSilent((WebBrowser)sender, true);
        _scriptErrorsSuppressed = true;
    }

    private void SetSilent(WebBrowser browser, bool silent)
    {
        // The document exists only after navigation, which is why this runs from Navigated. A
        // document lacking the service provider interface ends the call without effect.
        var sp = browser.Document as IOleServiceProvider;
        if (sp == null)
        {
            return;
        }

        var IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        var IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

        dynamic webBrowser;
        // The returned HRESULT is not checked; a null result object is handled below instead.
        sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);

        if (webBrowser == null)
        {
            return;
        }

        try
        {
            webBrowser.Silent = silent;
        }
        catch (Exception ex)
        {
            OnExceptionOccured?.Invoke(this, new WebBrowserExceptionEventArgs("Could not turn off script", ex));
        }
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    private interface IOleServiceProvider
    {
        [PreserveSig]
        int QueryService(
            [In] ref Guid guidService,
            [In] ref Guid riid,
            [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
    }
}
