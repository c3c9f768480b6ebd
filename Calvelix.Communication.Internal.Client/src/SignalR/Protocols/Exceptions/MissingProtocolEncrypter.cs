/*
 * Thrown when an encrypted message is written before any encrypter has been set.
 */
using System;

namespace Calvelix.Communication.Internal.Client.SignalR.Protocols.Exceptions;

public class MissingProtocolEncrypter: Exception
{
    
}
