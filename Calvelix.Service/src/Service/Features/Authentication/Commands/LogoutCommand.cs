/*
 * Request with no fields and no result value, which a handler receives to log out.
 */
namespace Calvelix.Service.Features.Authentication.Commands;


public record LogoutCommand : IRequest { }
