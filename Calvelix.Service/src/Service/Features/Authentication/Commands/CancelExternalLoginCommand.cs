/*
 * Request with no fields and no result value, which a handler receives to cancel an external
 * login.
 */
namespace Calvelix.Service.Features.Authentication.Commands;


public record CancelExternalLoginCommand : IRequest { }
