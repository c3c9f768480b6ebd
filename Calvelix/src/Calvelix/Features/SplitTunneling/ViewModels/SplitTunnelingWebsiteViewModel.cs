/*
 * Dialog content for adding or editing one website in the parent SplitTunnelingWebsitesViewModel.
 * AddItem validates and normalizes the typed text to a host or IP address. It then raises
 * CloseRequested, appends the result to the parent's Websites and sends the whole list to the IP
 * split-tunneling manager. For an edit, the parent has already removed the old entry.
 * ActivateAsync records the starting text, and Close puts it back, so cancelling an edit leaves
 * the list as it was.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Utilities;
using Calvelix.Utilities.Network;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.SplitTunneling;

namespace Calvelix.Features.SplitTunneling.ViewModels;

public class SplitTunnelingWebsiteViewModel : ValidationScreen
{
    private readonly IpSplitTunnelingManager _ipSplitTunnelingManager;
    private string? _editableInput;
    private string? _input;

    public SplitTunnelingWebsiteViewModel(string title, string mainButtonText,
        SplitTunnelingWebsitesViewModel splitTunnelingWebsitesViewModel,
        IpSplitTunnelingManager ipSplitTunnelingManager, IEventAggregator eventAggregator,
        IAnalyticsController analyticsController) : base(eventAggregator, analyticsController)
    {
        SplitTunnelingWebsitesViewModel = splitTunnelingWebsitesViewModel;
        _ipSplitTunnelingManager = ipSplitTunnelingManager;
        Title = title;
        MainButtonText = mainButtonText;
    }

    /// <summary>
    /// Raised by Close and by a successful AddItem so the hosting dialog can close.
    /// </summary>
    public event Action? CloseRequested;

    public string? Input
    {
        get => _input;
        set
        {
            Set(ref _input!, value);
            // Emptying the box drops any validation error shown for it.
            if (string.IsNullOrEmpty(_input))
            {
                ClearErrors();
            }
        }
    }

    public SplitTunnelingWebsitesViewModel SplitTunnelingWebsitesViewModel { get; }

    public string Title { get; }

    public string MainButtonText { get; }

    public void Close()
    {
        AnalyticsController.TriggerEvent("WhitelisterWebsite", "Close").Forget();
        // The value is null when the dialog was opened for adding, so nothing is restored then.
        if (_editableInput != null)
        {
            SplitTunnelingWebsitesViewModel.Websites.Add(_editableInput);
        }

        RaiseCloseRequested();
    }

    public async Task AddItem()
    {
        AnalyticsController.TriggerEvent("WhitelisterWebsite", "Add").Forget();
        // The field is passed by reference, so after successful validation _input holds the
        // normalized host, not the raw text.
        ValidateInput(ref _input!);
        if (HasErrors)
        {
            return;
        }

        // The close request is raised before the list is updated and the update is awaited.
        RaiseCloseRequested();
        SplitTunnelingWebsitesViewModel.Websites.Add(_input!);
        // The manager receives the full list each time, not just the new entry.
        await _ipSplitTunnelingManager.UpdateIpSplitTunneling(SplitTunnelingWebsitesViewModel.Websites.ToArray());
    }

    /// <inheritdoc />
    internal override Task ActivateAsync()
    {
        // Captured at activation, after the parent has set Input for an edit, so this is the entry
        // as it was before editing.
        _editableInput = Input;
        return base.ActivateAsync();
    }

    private void ValidateInput(ref string input)
    {
        if (!IsValidInput(ref input))
        {
            // The error is stored under the Input property so the view shows it at that field.
            AddError(nameof(Input),
                string.Format(CultureInfo.InvariantCulture,
                    Texts.WhitelisterForWebsites_Validate_NotValidUrl));
            return;
        }

        RemoveError(nameof(Input));
        MainError = null;
    }

    private static bool IsValidInput(ref string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return false;
        }

        // Text that matches an IP pattern must also parse as an IP address, and it is kept exactly
        // as typed.
        if (IpRegex.IpV6Regex().Match(input).Success ||
            IpRegex.IpV4Regex().Match(input).Success)
        {
            return IPAddress.TryParse(input, out _);
        }

        if (!input.Contains('.') || input.Contains("www.") &&
            input.Count(s => s == '.') < 2)
        {
            input = input + ".com";
        }

        // When the text already parses as an absolute URI, input is replaced by its host. Success
        // then also needs a well-formed original string and a host that passes the scheme-name
        // syntax check.
        if (Uri.TryCreate(input, UriKind.Absolute, out var website))
        {
            input = website.Host;
            if (website.IsWellFormedOriginalString() && Uri.CheckSchemeName(input))
            {
                return true;
            }
        }

        if (Uri.TryCreate("https://" + input, UriKind.Absolute, out website))
        {
            if (website.Scheme == Uri.UriSchemeHttps)
            {
                input = website.Host;
                if (website.IsWellFormedOriginalString())
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void RaiseCloseRequested()
    {
        CloseRequested?.Invoke();
    }
}
