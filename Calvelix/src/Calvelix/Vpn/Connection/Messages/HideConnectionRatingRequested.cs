/*
 * Message without data asking for the connection rating to be hidden.
 */
namespace Calvelix.Vpn.Connection.Messages;

public record HideConnectionRatingRequested;
