/*
 * Parameterless MediatR requests that install the antivirus service and webcam protection.
 */
using FluentResults;
using MediatR;

namespace TelleRen.Setup.Commands
{
    public record InstallAntivirusServiceCommand : IRequest;

    public record InstallWebcamProtectionCommand : IRequest;
}
