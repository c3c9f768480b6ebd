/*
 * Identifies link destinations opened by the app, spanning help guides, legal pages, purchase
 * flows and product-specific pages.
 */
namespace Calvelix.Common.Browsing.Messages;

public enum LinkType
{
    /// <summary>
    /// Members are numbered implicitly from zero in order, so inserting a member shifts every later
    /// value if numeric values are stored or compared.
    /// </summary>
    Search,
    Alert,
    UpsellPayment,
    Credentials,
    Ip,
    Referral,
    ForgotPassword,
    TermsOfService,
    PrivacyPolicy,
    ContactUs,
    SubmitRequest,
    HelpConnectionIssues,
    HelpTutorials,
    HelpConnectionSuccess,
    HelpTwoFa,
    HelpWhitelister,
    HelpMoreGuides,
    SlowSpeedTroubleshooting,
    LanSettingsCouldNotBeChanged,
    ServiceGuide,
    TwoFactorAuthGuide,
    ApiUnreachableGuide,
    FixLoginIssuesGuide,
    ChatWithUs,
    Subscription,
    DotNetUpdate,
    PricingPage,
    LoginCode,
    DeleteOtherAntivirusLeftovers,
    PaymentSettings,
    VirusTypeInfo,
    WebcamProtection,
    CreateAlternativeId,
    Apps,
    OrderAltNumber,
    SetupAltIdPhoneNumber,
    RootCertificateImportance,
    CollectDiagnosticsFailedGuide,
    LoginWithCodeGuide,
    UnableToConnectGuide,
    OrderSubscription,
    WebContentBlockerGuide,
    WebContentBlockerDeviceManagement,
    WebContentBlocker2Fa,
    OrderDedicatedIp,
    /// <summary>
    /// Last member; appending after it keeps earlier numeric values unchanged.
    /// </summary>
    LanguagesRemoval
}
