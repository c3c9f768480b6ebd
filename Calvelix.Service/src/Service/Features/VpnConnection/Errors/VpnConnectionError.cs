/*
 * A FluentResults error that carries a VpnConnectionException for callers to inspect.
 */
using FluentResults;
using Calvelix.Service.Features.VpnConnection.Exceptions;

namespace Calvelix.Service.Features.VpnConnection.Errors;

public class VpnConnectionError : Error
{
    public VpnConnectionError(VpnConnectionException exception) => Exception = exception;

    public VpnConnectionException Exception { get; }
}
