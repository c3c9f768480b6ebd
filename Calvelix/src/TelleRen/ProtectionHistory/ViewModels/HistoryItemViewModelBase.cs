/*
 * Base class for the entries in the protection history list. Subclasses supply the title and the
 * action that opens details. The constructor turns the item's timestamp into the description text
 * and wires the click command. ClickAction exposes OpenDetails only when the options mark history
 * items as clickable, whereas ClickCommand wraps it in every case.
 */
using System;

using System.Threading.Tasks;
using TelleRen.Common.Options;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Languages.Extensions;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Common.Commands;
using Calvelix.Domain.Analytics;
using Caliburn.Micro;

namespace TelleRen.ProtectionHistory.ViewModels
{
    public abstract class HistoryItemViewModelBase : AppScreen, IProtectionHistoryItemViewModel
    {
        public abstract ITranslation Title { get; }

        protected abstract Task OpenDetails();

        protected HistoryItemViewModelBase(IEventAggregator eventAggregator, IAnalyticsController analyticsController, AntivirusOptions options, ProtectionHistoryItem item)
            : base(eventAggregator, analyticsController)
        {
            // ToLocalTime shows the event in the machine's time zone, formatted with the app's
            // current text culture.
            Description = item.Time.ToLocalTime().ToFullDateShortString(Texts.Culture);

            // The lambda defers the abstract call, so the subclass override runs on click, after
            // the whole object is constructed.
            ClickCommand = new AsyncRelayPipelineCommand(async () => await OpenDetails());
            IsClickable = options.AreHistoryItemsClickable;
        }

        public bool IsClickable { get; }

        public IAsyncRelayPipelineCommand ClickCommand { get; }

        public Func<Task>? ClickAction => IsClickable ? OpenDetails : null;

        public string Description { get; }
    }
}
