/*
 * Parameterless MediatR requests that uninstall the service and uninstall or update webcam
 * protection.
 */
using MediatR;

namespace TelleRen.Setup.Commands
{
    public record UninstallAntivirusServiceCommand : IRequest;

    public record UninstallWebcamProtectionCommand : IRequest;

    public record UpdateWebcamProtectionCommand : IRequest;
}
