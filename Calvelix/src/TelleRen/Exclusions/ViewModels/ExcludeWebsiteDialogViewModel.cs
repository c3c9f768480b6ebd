/*
 * Validates a website address typed into a dialog and adds it as a web exclusion through the
 * exclusion client. AddWebsiteToListCommand clears earlier errors and reads Input and the
 * subdomain flag once. It then checks that the text is an IPv4 address or a URL and picks an
 * exclusion type. It asks the client whether that address and type is already excluded, and only
 * then adds it and closes the dialog. Each rejected input records an error against Input and
 * leaves the dialog open.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Network;
using Calvelix.Utilities.Parsing;
using Calvelix.Utilities.Validators;
using Resources = Calvelix.Application.Resources;

namespace TelleRen.Exclusions.ViewModels;

public class ExcludeWebsiteDialogViewModel : ValidationScreen
{
    private readonly IExclusionClient _exclusionClient;
    private string _input;
    private bool _isAppliedToAllSubdomains;

    public ExcludeWebsiteDialogViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IExclusionClient exclusionClient)
        : base(eventAggregator, analyticsController)
    {
        _exclusionClient = exclusionClient;
    }

    public bool IsAppliedToAllSubdomains
    {
        get => _isAppliedToAllSubdomains;
        set => Set(ref _isAppliedToAllSubdomains, value);
    }

    public string Input
    {
        get => _input;
        set => Set(ref _input, value);
    }

    /// <summary>
    /// A new async lambda is made on each read; because it is an Action, invoking it returns before
    /// closing has finished.
    /// </summary>
    public Action CloseAction => async () => await TryCloseAsync();

    public Task ToggleApplyToAllSubdomains()
    {
        // Flips the flag through the setter so change notification fires, and returns a task that
        // has already completed.
        return Task.FromResult(IsAppliedToAllSubdomains = !IsAppliedToAllSubdomains);
    }

    public async Task AddWebsiteToListCommand()
    {
        ClearErrors();

        // Both values are read once so that validation, type choice and the add all use the same
        // snapshot, even if the bound properties change during the awaits.
        var input = Input;
        var allSubdomainCheckboxValue = IsAppliedToAllSubdomains;

        if (!IsValidInput(input))
        {
            return;
        }

        var exclusionType = DetermineExclusionType(input, allSubdomainCheckboxValue);

        if (await IsAlreadyExcluded(input, exclusionType))
        {
            AddError(nameof(Input), Resources.Texts.Antivirus_NetProtection_Exclusions_Error_UrlAlreadyExcluded);
            return;
        }

        // The dialog closes once this call returns, whatever its result.
        await _exclusionClient.AddWebExclusion(input, exclusionType);
        await TryCloseAsync();
    }

    private bool IsValidInput(string input)
    {
        // Whitespace-only text passes this check and is then rejected by the format check, unless
        // IsValidUrl accepts it.
        if (string.IsNullOrEmpty(input))
        {
            AddError(nameof(Input), Resources.Texts.Antivirus_NetProtection_Exclusions_Error_NoUrl);
            return false;
        }

        if (!IsValidInputFormat(input))
        {
            AddError(nameof(Input), Resources.Texts.Antivirus_NetProtection_Exclusions_TextboxErrorText);
            return false;
        }

        return true;
    }

    /// <summary>
    /// If the lookup fails, ValueOrDefault gives false, so the address is treated as not yet
    /// excluded.
    /// </summary>
    private async Task<bool> IsAlreadyExcluded(string address, WebExclusionType exclusionType) =>
        (await _exclusionClient.IsWebExclusionAdded(address, exclusionType)).ValueOrDefault;

    private static bool IsValidInputFormat(string input) => input.IsValidIPv4() || input.IsValidUrl();

    private static WebExclusionType DetermineExclusionType(string input, bool allSubdomainCheckboxValue)
    {
        if (input.IsValidIPv4())
        {
            return WebExclusionType.IPv4;
        }

        if (allSubdomainCheckboxValue)
        {
            return WebExclusionType.SubDomain;
        }

        return !input.HasAbsolutePath() ? WebExclusionType.Domain : WebExclusionType.Url;
    }
}
