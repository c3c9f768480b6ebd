/*
 * Describes one request to open a web page: the target URL, extra search parameters and flags that
 * tell the handler what else to add. One constructor builds an https URL from a LinkType plus
 * optional search text and source. The other takes a finished URL and only the authorization-hash
 * flag. Instances are immutable once built. BrowserShowManager reads the flags and Source to
 * decide which email, hash and platform parameters join SearchParameters before the page opens.
 */
using System.Collections.Generic;
using Calvelix.Common.Browsing.Enums;

namespace Calvelix.Common.Browsing.Messages;

public sealed class ShowBrowserMessage
{
    /// <summary>
    /// All flags default to false and the source defaults to Undefined, so a plain
    /// ShowBrowserMessage(type) opens the page with no added parameters.
    /// </summary>
    public ShowBrowserMessage(LinkType type, bool goHomeAfter = false, bool isAuthorizationHashNeeded = false,
        bool isEmailNeeded = false, string query = "", BrowserMessageSource source = BrowserMessageSource.Undefined)
    {
        Url = "https://" + GetUrl(type);
        GoHomeAfter = goHomeAfter;
        IsAuthHashNeeded = isAuthorizationHashNeeded;
        IsEmailNeeded = isEmailNeeded;
        Source = source;

        // A non-empty query adds two entries, so "vpn" becomes ["query=vpn", "category=web"]. A
        // null or empty query adds nothing. The text is inserted exactly as given.
        SearchParameters = string.IsNullOrEmpty(query)
            ? []
            : [$"query={query}", "category=web"];
    }

    /// <summary>
    /// The URL is stored as given, with no scheme added. GoHomeAfter and IsEmailNeeded stay false,
    /// and Source keeps its default value. No search parameters are added.
    /// </summary>
    public ShowBrowserMessage(string url, bool isAuthorizationHashNeeded = false)
    {
        Url = url;
        IsAuthHashNeeded = isAuthorizationHashNeeded;
        SearchParameters = [];
    }

    /// <summary>
    /// A full URL in both constructors; the browser receives it together with the merged parameter
    /// list.
    /// </summary>
    public string Url { get; }
    /// <summary>
    /// Read by the handler after the page opens to decide whether to navigate to the Vpn router.
    /// </summary>
    public bool GoHomeAfter { get; }
    public bool IsAuthHashNeeded { get; }
    public bool IsEmailNeeded { get; }
    /// <summary>
    /// Never null: both constructors assign an empty or two-element list.
    /// </summary>
    public IReadOnlyList<string> SearchParameters { get; }
    public BrowserMessageSource Source { get; }

    /// <summary>
    /// Maps each link type to a host and path built from the DomainNames values. Help and guide
    /// links point to SupportDomain article paths, account pages to MyCalvelixDomain, purchases to
    /// OrderDomain, and public pages to BaseDomain. UpsellPayment and Alert share the same "/alert"
    /// path. WebContentBlocker2Fa carries its own "web_blocker_app=1" query, so any parameters
    /// added later sit alongside an existing query. Any type not listed falls back to the ContactUs
    /// address on AccountDomain rather than failing.
    /// </summary>
    private static string GetUrl(LinkType linkType) => linkType switch
    {
        LinkType.Search => Calvelix.Application.API.DomainNames.SearchDomain ?? "",
        LinkType.UpsellPayment => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/alert",
        LinkType.Alert => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/alert",
        LinkType.Credentials => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/vpn/manual-setup/main",
        LinkType.Ip => $"{Calvelix.Application.API.DomainNames.BaseDomain}/what-is-my-ip",
        LinkType.Referral => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/home/referrals",
        LinkType.ForgotPassword => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/auth/reset",
        LinkType.Subscription => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/account/subscription",
        LinkType.TermsOfService => $"{Calvelix.Application.API.DomainNames.BaseDomain}/terms-of-service",
        LinkType.PrivacyPolicy => $"{Calvelix.Application.API.DomainNames.BaseDomain}/privacy-policy",
        LinkType.ContactUs => $"{Calvelix.Application.API.DomainNames.AccountDomain}/contact",
        LinkType.ChatWithUs => $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us",
        LinkType.HelpConnectionIssues =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360010710460-How-to-fix-connection-issues-on-Windows-",
        LinkType.HelpTutorials =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360009416914-Windows-Calvelix-app-tutorial",
        LinkType.HelpConnectionSuccess =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360003089093-How-can-I-make-sure-if-my-connection-was-successful-",
        LinkType.HelpTwoFa =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360011448319-How-to-enable-2FA-on-your-Calvelix-account-",
        LinkType.HelpWhitelister =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360017349293-How-to-use-Whitelister-for-Windows-",
        LinkType.HelpMoreGuides =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/sections/4412431021202-Surfschool",
        LinkType.SubmitRequest => $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/requests/new",
        LinkType.SlowSpeedTroubleshooting =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/articles/360012328620-Windows-slow-speed-troubleshooting",
        LinkType.LanSettingsCouldNotBeChanged =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360013148579-Auto-connect-Kill-Switch-LAN-settings-couldn-t-be-changed",
        LinkType.WebcamProtection => $"{Calvelix.Application.API.DomainNames.BaseDomain}/blog/webcam-protection",
        LinkType.ServiceGuide =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360013149359-Calvelix-background-service-is-not-running",
        LinkType.TwoFactorAuthGuide =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360013171019-Enter-2FA-code",
        LinkType.ApiUnreachableGuide =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360013145759-The-app-couldn-t-reach-Calvelix-systems-",
        LinkType.FixLoginIssuesGuide =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360010864959-How-to-fix-website-app-login-issues-",
        LinkType.DotNetUpdate =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360019608120-How-to-install-or-update-NET-Framework-on-your-Windows-device-",
        LinkType.DeleteOtherAntivirusLeftovers =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/5896908600722-Calvelix-Antivirus-detects-another-antivirus-during-installation",
        LinkType.VirusTypeInfo =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/6793860442386-Different-threat-types",
        LinkType.PricingPage => $"{Calvelix.Application.API.DomainNames.BaseDomain}/deal/pricing",
        LinkType.LoginCode => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/account/login-code",
        LinkType.PaymentSettings => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/account/subscription/payment-settings",
        LinkType.CreateAlternativeId => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/alternative-id/setup",
        LinkType.Apps => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/home/apps/extension-store",
        LinkType.OrderSubscription => $"{Calvelix.Application.API.DomainNames.OrderDomain}/subscription",
        LinkType.OrderAltNumber => $"{Calvelix.Application.API.DomainNames.OrderDomain}/alternative-id-number",
        LinkType.OrderDedicatedIp => $"{Calvelix.Application.API.DomainNames.OrderDomain}/dedicated-ip",
        LinkType.SetupAltIdPhoneNumber => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/alternative-id/setup/number",
        LinkType.RootCertificateImportance => $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/17153743754642",
        LinkType.CollectDiagnosticsFailedGuide =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360013147119-Collecting-diagnostics-failed-on-Windows",
        LinkType.LoginWithCodeGuide =>
            $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/4407687786386-How-to-log-in-with-code",
        LinkType.UnableToConnectGuide => $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/360021520620-How-to-fix-unable-to-connect-issues-on-Windows",
        LinkType.WebContentBlockerGuide => $"{Calvelix.Application.API.DomainNames.SupportDomain}/hc/en-us/articles/29037513380498-Calvelix-Web-content-blocker",
        LinkType.WebContentBlockerDeviceManagement => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/vpn/web-content-blocker",
        LinkType.WebContentBlocker2Fa => $"{Calvelix.Application.API.DomainNames.MyCalvelixDomain}/account/settings/2fa?web_blocker_app=1",
        _ => $"{Calvelix.Application.API.DomainNames.AccountDomain}/contact" // ContactUs
    };
}
