/*
 * Declares an empty record marked with the Topic attribute, carrying no data.
 */
using Calvelix.Messaging.CommunicationProtocol;

namespace Calvelix.ServiceContracts.Authentication.Events;

[Topic]
public record AuthTokenRenewalFailed;
