/*
 * MediatR request with no members; through IRequest<bool>, its handler must answer with a bool.
 */
using MediatR;

namespace Calvelix.Features.EmailScamChecker.Queries;

public record IsEmailScamCheckerFeatureAvailableQuery : IRequest<bool>;
