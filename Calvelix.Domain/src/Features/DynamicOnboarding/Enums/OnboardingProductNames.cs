/*
 * The three onboarding products, Vpn, Antivirus and Alert; Vpn is the default value.
 */
namespace Calvelix.Domain.Features.DynamicOnboarding.Enums;

public enum OnboardingProductNames
{
    Vpn,
    Antivirus,
    Alert
}
