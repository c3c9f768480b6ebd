/*
 * An Exception subclass whose only constructor passes a message to the base.
 */
using System;

namespace Calvelix.Infrastructure.Communication.Exceptions
{
	public class ConnectionException : Exception
	{
		public ConnectionException(string message) : base(message)
		{

		}
	}
}
