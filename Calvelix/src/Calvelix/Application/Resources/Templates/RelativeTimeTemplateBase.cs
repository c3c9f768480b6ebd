/*
 * Defines what a relative-time template provides: a unit-to-key map and an upper-case flag.
 */
using System.Collections.Generic;

namespace Calvelix.Application.Resources.Templates
{
    public abstract class RelativeTimeTemplateBase
    {
        public abstract IDictionary<RelativeTimeUnit, string> Map { get; }

        public abstract bool ToUpper { get; }
    }
}
