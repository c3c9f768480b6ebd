using MediatR;

namespace Calvelix.Common.FeatureStatusDiagnostics.Queries;

/// <summary>
/// Asks for the on/off state of every VPN and antivirus feature, by feature name.
/// </summary>
public record GetFeatureStatusInfoQuery : IRequest<Dictionary<string, bool>>;
