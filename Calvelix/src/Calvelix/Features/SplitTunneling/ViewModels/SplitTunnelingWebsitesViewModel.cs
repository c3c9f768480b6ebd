/*
 * Settings screen for the websites excluded from the tunnel. At initialization the list is filled
 * from stored user settings. It is replaced again whenever a SplitTunneledWebsitesChanged message
 * arrives, and each refresh also rebuilds the count-based description. Add and edit open a dialog
 * that hosts a SplitTunnelingWebsiteViewModel, which writes into this Websites collection and
 * pushes it to the manager. Remove changes the collection here and pushes it directly. A
 * DomainException from any of the three actions is shown as a warning dialog whose main button
 * publishes a request to open the contact page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Utilities;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Languages;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Features.SplitTunneling.ViewModels;

public class SplitTunnelingWebsitesViewModel : AppScreen, IHandle<SplitTunneledWebsitesChanged>
{
    private readonly IpSplitTunnelingManager _ipSplitTunnelingManager;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IUserSettingsStorage _userSettingsStorage;
    private readonly ICultureController _cultureController;
    private string? _selectedWebsitesDescription;
    /// <summary>
    /// Holds the last count so Localize can rebuild the description without the list.
    /// </summary>
    private int _splitTunneledWebsitesCount;

    /// <summary>
    /// Shared with the child dialog view model, which adds entries to this same collection.
    /// </summary>
    public BindableCollection<string> Websites { get; } = new();

    public SplitTunnelingWebsitesViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        IpSplitTunnelingManager ipSplitTunnelingManager, ILegacyDialogManager dialogManager,
        IUserSettingsStorage userSettingsStorage, ICultureController cultureController) : base(eventAggregator, analyticsController)
    {
        _ipSplitTunnelingManager = ipSplitTunnelingManager;
        _dialogManager = dialogManager;
        _userSettingsStorage = userSettingsStorage;
        _cultureController = cultureController;
        // The null-forgiving operator lets the non-nullable RemoveWebsite fit the nullable command
        // parameter.
        RemoveWebsiteCommand = new AsyncRelayCommand<string?>(RemoveWebsite!);
        EditWebsiteCommand = new AsyncRelayCommand<string?>(EditWebsite);
    }

    public IAsyncRelayCommand RemoveWebsiteCommand { get; }

    public IAsyncRelayCommand EditWebsiteCommand { get; }

    public string? SelectedWebsitesDescription
    {
        get => _selectedWebsitesDescription;
        private set => Set(ref _selectedWebsitesDescription, value);
    }

    public Task HandleAsync(SplitTunneledWebsitesChanged message, CancellationToken cancellationToken)
    {
        // The domains in the message replace the current list rather than being merged into it.
        RefreshSpliTunneledWebsites(message.Domains);
        return Task.CompletedTask;
    }

    public async Task AddWebsite()
    {
        try
        {
            AnalyticsController.TriggerEvent("WhitelisterWebsites", "AddButton").Forget();
            // No website is passed, so the dialog starts empty and its Close restores nothing.
            await ShowSplitTunnelingWebsiteDialog(Texts.WhitelisterAddEmailModal_HeaderText,
                Texts.WhitelisterAddEmailModal_ButtonText);
        }
        catch (DomainException e)
        {
            // The analytics name identifies which action failed, here adding a website.
            await _dialogManager.Show(DialogTemplate.DialogIconType.Warning,
                Texts.ErrorScreen_ErrorHeader_UpdateWhitelisterWebpages,
                new LocalizedString("ErrorScreen_Text_ErrorDetailsWithContactSupport",
                    new LocalizedString(e)).ToString(), primaryActionText: Texts.ContactSupport,
                primaryAction: async () => await EventAggregator.PublishOnUIThreadAsync(
                    new ShowBrowserMessage(LinkType.ContactUs)), analyticsName: "AddWhitelistedWebsite");
        }
    }

    public async Task EditWebsite(string? website)
    {
        try
        {
            AnalyticsController.TriggerEvent("WhitelisterWebsites", "EditButton").Forget();
            // The old entry is removed before the dialog opens. Saving adds the edited value in
            // its place, and closing adds the original back.
            Websites.Remove(website!);

            // Editing reuses the header and button texts of the add dialog, and it passes the
            // current value so the dialog opens prefilled.
            await ShowSplitTunnelingWebsiteDialog(Texts.WhitelisterAddEmailModal_HeaderText,
                Texts.WhitelisterAddEmailModal_ButtonText, website);
        }
        catch (DomainException e)
        {
            await _dialogManager.Show(DialogTemplate.DialogIconType.Warning,
                Texts.ErrorScreen_ErrorHeader_UpdateWhitelisterWebpages,
                new LocalizedString("ErrorScreen_Text_ErrorDetailsWithContactSupport",
                    new LocalizedString(e)).ToString(), primaryActionText: Texts.ContactSupport,
                primaryAction: async () => await EventAggregator.PublishOnUIThreadAsync(
                    new ShowBrowserMessage(LinkType.ContactUs)), analyticsName: "EditWhitelistedWebsite");
        }
    }

    public async Task RemoveWebsite(string website)
    {
        try
        {
            AnalyticsController.TriggerEvent("WhitelisterWebsites", "RemoveButton").Forget();
            // The entry is removed locally first, and then the whole remaining list is sent.
            Websites.Remove(website);
            await _ipSplitTunnelingManager.UpdateIpSplitTunneling(Websites.ToArray());
        }
        catch (DomainException e)
        {
            await _dialogManager.Show(DialogTemplate.DialogIconType.Warning,
                Texts.ErrorScreen_ErrorHeader_UpdateWhitelisterWebpages,
                new LocalizedString("ErrorScreen_Text_ErrorDetailsWithContactSupport",
                    new LocalizedString(e)).ToString(), primaryActionText: Texts.ContactSupport,
                primaryAction: async () => await EventAggregator.PublishOnUIThreadAsync(
                    new ShowBrowserMessage(LinkType.ContactUs)), analyticsName: "RemoveWhitelistedWebsite");
        }
    }

    /// <summary>
    /// Picks the description by count. A count of 1 uses the singular text, and a count of 0 uses
    /// the zero text. A count of 2 or more fills the plural format, so 3 is placed into its
    /// placeholder. A negative count matches no branch and leaves the previous description in
    /// place.
    /// </summary>
    public void RefreshIpSplitTunnelingDescription(int splitTunneledWebsitesCount, CultureInfo? culture = null)
    {
        _splitTunneledWebsitesCount = splitTunneledWebsitesCount;
        if (splitTunneledWebsitesCount == 1)
        {
            SelectedWebsitesDescription = Texts.SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedOne;
        }
        else if (splitTunneledWebsitesCount > 1)
        {
            // The number is formatted with the invariant culture.
            SelectedWebsitesDescription = string.Format(CultureInfo.InvariantCulture,
                Texts.SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedPlural,
                splitTunneledWebsitesCount);
        }
        else if (splitTunneledWebsitesCount == 0)
        {
            SelectedWebsitesDescription =
                Texts.SecuritySettingsScreen_ButtonText_SelectWhitelistedWebsites_WhenSelectedZero;
        }
    }

    public void Localize(CultureInfo? culture)
    {
        // Rebuilds the description from the cached count, reading the texts again.
        RefreshIpSplitTunnelingDescription(_splitTunneledWebsitesCount, culture);
    }

    /// <inheritdoc />
    internal override async Task InitializeAsync()
    {
        // Stored settings are read once here. Later changes arrive through HandleAsync.
        var settings = await _userSettingsStorage.GetUserSettings();
        RefreshSpliTunneledWebsites(settings.Websites);
    }

    private void RefreshSpliTunneledWebsites(List<string> settingsWebsites)
    {
        // Clearing before adding makes the collection an exact copy of the source, in the source's
        // order.
        Websites.Clear();
        Websites.AddRange(settingsWebsites);
        RefreshIpSplitTunnelingDescription(settingsWebsites.Count);
    }

    private async Task ShowSplitTunnelingWebsiteDialog(string? title, string buttonText, string? website = null)
    {
        // A new child view model is made for each dialog, with this instance as its parent. Input
        // is set in the initializer, before activation, so an edit captures the original value.
        var viewModel = new SplitTunnelingWebsiteViewModel(title!, buttonText, this, _ipSplitTunnelingManager,
            EventAggregator, AnalyticsController)
        {
            Input = website
        };
        // The child is wrapped in the dialog view model and shown modally, and this method waits
        // until the dialog is done.
        await _dialogManager.ShowAsDialog(new SplitTunnelingWebsiteDialogViewModel(EventAggregator,
            AnalyticsController, _dialogManager, _cultureController, viewModel));
    }
}
