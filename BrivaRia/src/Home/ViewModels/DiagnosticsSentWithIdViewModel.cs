/*
 * Handles ShowDiagnosticsSentWithIdMessage by storing a shortened, upper-cased form of the id for
 * the view. The user can copy that short form or open support chat. The view model is registered
 * as a singleton, so it keeps the last id until the next message replaces it.
 */
using Autofac;
using Caliburn.Micro;
using BrivaRia.Home.Messages;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Calvelix.Utilities.Browsing;

namespace BrivaRia.Home.ViewModels;

public class DiagnosticsSentWithIdViewModel(IBrowser browser) : AppScreen, IHandle<ShowDiagnosticsSentWithIdMessage>
{
    private string _diagnosticsId;

    public string DiagnosticsId
    {
        get
        {
            return _diagnosticsId;
        }
        set
        {
            Set(ref _diagnosticsId, value);
        }
    }

    public Action CloseAction => async () =>
    {
        await TryCloseAsync();
    };

    public Task HandleAsync(ShowDiagnosticsSentWithIdMessage message, CancellationToken token)
    {
        // Keeps only the last three characters, so "a1b2c3" becomes "2C3".
        DiagnosticsId = FormatDiagnosticsId(message.DiagnosticsId, 3, 3);
        return Task.CompletedTask;
    }

    public async Task ChatWithSupport()
    {
        await browser.ShowLink("https://support.vpnapp.example/hc/en-us");
    }

    public void CopyId()
    {
        // Copies the shortened display form, not the full id from the message.
        Clipboard.SetText(DiagnosticsId);
    }

    /// <summary>
    /// Takes numberOfSymbols characters starting indexFromEnd characters from the end. An id
    /// shorter than indexFromEnd makes Substring throw ArgumentOutOfRangeException. The invariant
    /// culture keeps upper-casing the same on every system locale.
    /// </summary>
    private static string FormatDiagnosticsId(string idToFormat, int indexFromEnd, int numberOfSymbols)
    {
        return idToFormat.Substring(idToFormat.Length - indexFromEnd, numberOfSymbols)
            .ToUpper(CultureInfo.InvariantCulture);
    }
}
