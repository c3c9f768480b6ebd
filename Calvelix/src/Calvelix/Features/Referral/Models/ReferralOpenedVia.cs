/*
 * Which screen opened the referral feature: settings or home.
 */
namespace Calvelix.Features.Referral.Models;

public enum ReferralOpenedVia
{
    Settings,
    Home
}
