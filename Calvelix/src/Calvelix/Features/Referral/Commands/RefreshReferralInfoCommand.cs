/*
 * MediatR request with no payload that asks for the current user's referral info to be refreshed.
 */
using MediatR;

namespace Calvelix.Features.Referral.Commands;

public record RefreshReferralInfoCommand : IRequest;
