/*
 * Lists the places the app can open as links, from search and payment to referral, legal pages,
 * contact and support, help guides and troubleshooting.
 */
namespace Calvelix.Application;

public enum LinkType
{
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
    DotNetUpdate
}
