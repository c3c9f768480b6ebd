using System;

namespace Calvelix.Update
{
    /// <summary>
    /// UpdateManager throws this for invalid setups and for missing stored updates.
    /// </summary>
    public class UpdateException : Exception
    {
        public UpdateException(string message) : base(message)
        {
        }

        public UpdateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
