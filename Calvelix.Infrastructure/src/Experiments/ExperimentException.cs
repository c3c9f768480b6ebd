/*
 * Exception raised when an experiment carries a variant the code has no predefined mapping for.
 */
using System;

namespace Calvelix.Infrastructure.Experiments
{
    public class ExperimentException : Exception
    {
        public ExperimentException(string message) : base(message)
        {
        }
    }
}
