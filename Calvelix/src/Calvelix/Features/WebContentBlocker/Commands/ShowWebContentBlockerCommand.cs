using MediatR;

namespace Calvelix.Features.WebContentBlocker.Commands;

/// <summary>
/// Opens the web content blocker: its settings, or its setup when it is not set up.
/// </summary>
public record ShowWebContentBlockerCommand : IRequest;
