using System;
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Commands;

/// <summary>
/// Command for applying gateway network adapter change
/// </summary>
public record ApplyGatewayNetworkAdapterChangeCommand : IWebContentBlockerFeatureCommand, IRequest
{
    /// <summary>
    /// Network adapter id
    /// </summary>
    public required Guid UpdatedNetworkAdapterId { get; init; }
}
