/*
 * Attached property that makes a WebBrowser's address bindable. Each change queues a navigation to
 * the new Uri on the UI thread and wraps it in a Retry.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Calvelix.Utilities;

namespace Calvelix.Controls.Misc;

public static class WebBrowserHelper
{
    public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached(
        "BindableSource",
        typeof(Uri),
        typeof(WebBrowserHelper),
        new FrameworkPropertyMetadata(OnBindableSourceChanged)
    );

    public static void SetBindableSource(DependencyObject obj, Uri value)
    {
        obj.SetValue(BindableSourceProperty, value);
    }

    /// <summary>
    /// The property is ignored on any object that is not a WebBrowser.
    /// </summary>
    private static void OnBindableSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
        if (obj is not WebBrowser browser)
        {
            return;
        }

        // Navigation is queued rather than run inline, so the property change returns before any
        // attempt is made.
        Execute.BeginOnUIThread(
            async () =>
                {
                    var attempts = 5;
                    var millisecondsBetweenAttempts = 50;
                    // Retry is given 5 attempts, 50 milliseconds between them, a predicate that is
                    // true only for COMException and an empty message callback.
                    var retry = new Retry(
                        attempts,
                        millisecondsBetweenAttempts,
                        exception => exception is COMException,
                        (msg, ex) => { },
                        () =>
                        {
                            browser.Navigate(e.NewValue as Uri);
                            return Task.CompletedTask;
                        }
                    );
                    await retry.DontThrowIfAllRetriesFail();
                }
        );
    }
}
