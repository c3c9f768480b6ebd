/*
 * Shows a shortened, upper-cased diagnostics id and offers a button that opens the chat-with-us
 * link. The constructor shortens the id with FormatDiagnosticsId and stores it through the
 * property setter, which raises a change notification for the view.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Dialogs.Diagnostics.ViewModels
{
    public class DiagnosticsSentWithIdViewModel : DialogScreen
    {
        public delegate DiagnosticsSentWithIdViewModel Factory(string diagnosticsId);

        private string _diagnosticsId;

        public DiagnosticsSentWithIdViewModel(IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            ILegacyDialogManager dialogManager,
            ICultureController cultureController,
            string diagnosticsId) : base(eventAggregator, 
            analyticsController, 
            dialogManager,
            cultureController)
        {
            // With offset 3 and length 3 this keeps the last three characters, so "ab12cd" gives
            // Substring(3, 3) = "2cd", then "2CD". An id shorter than three characters makes
            // Substring throw.
            var diagnosticsIdFormatted = FormatDiagnosticsId(diagnosticsId, 3, 3);
            DiagnosticsId = diagnosticsIdFormatted;
        }

        public string DiagnosticsId
        {
            get => _diagnosticsId;
            set
            {
                Set(ref _diagnosticsId, value);
            }
        }

        public Action CloseAction => async () => await TryCloseAsync();
        
        public async Task ChatWithSupport()
        {
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.ChatWithUs));
        }
        private static string FormatDiagnosticsId(string value, int offsetFromEnd, int length)
        {
            // Invariant culture keeps the upper-casing the same whatever the user's culture is.
            return value.Substring(value.Length - offsetFromEnd, length).ToUpper(CultureInfo.InvariantCulture);
        }
    }
}
