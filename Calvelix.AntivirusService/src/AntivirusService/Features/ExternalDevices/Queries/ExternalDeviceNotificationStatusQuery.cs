/*
 * Parameterless MediatR request whose handler answers with an ExternalDeviceNotificationStatus
 * value.
 */
using MediatR;

using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Queries;

public record ExternalDeviceNotificationStatusQuery : IRequest<ExternalDeviceNotificationStatus>;
