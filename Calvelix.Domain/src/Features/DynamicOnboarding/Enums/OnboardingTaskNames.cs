/*
 * Onboarding tasks grouped by product (VPN, antivirus, alert). Each group ends with its Completed
 * member, so the numbering follows the product order.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Enums;

public enum OnboardingTaskNames
{
    //VPN tasks
    VpnDescription,
    VpnConnection,
    VpnCompleted,

    //Antivirus tasks
    AntivirusDescription,
    AntivirusSetup,
    AntivirusCompleted,
    
    // Alert tasks
    AlertSubmitEmail,
    AlertSubmitConfirmation,
    AlertCompleted
}
