/*
 * Exception type for antivirus failures, built from a message only.
 */
using System;

namespace Calvelix.Domain.Antivirus.Exceptions
{
    public class AntivirusException : Exception
    {
        public AntivirusException(string message) : base(message) { }
    }
}
