/*
 * Holds the alternative-ID state callers receive: an opened flag and the list of profiles.
 */
using System.Collections.Generic;
using Calvelix.Domain.AlternativeId.Models;

namespace Calvelix.Domain.AlternativeId
{
    /// <summary>
    ///     Public data available via API
    /// </summary>
    public class AlternativeIdData
    {
        public AlternativeIdData()
        {
            WasAlternativeIdOpened = false;
            // Starts empty, so a new instance does not begin with null Profiles.
            Profiles = new List<AlternativeIdProfile>();
        }

        public bool WasAlternativeIdOpened { get; set; }
        public List<AlternativeIdProfile> Profiles { get; set; }
    }
}
