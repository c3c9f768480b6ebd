/*
 * Carries feature flags keyed by the FeatureFlags enum together with the user's experiment list.
 */
using Calvelix.Domain.Settings.Enums;
using System.Collections.Generic;
using Calvelix.Domain.Experiments.Models;

namespace Calvelix.Domain.Settings.Models
{
    public class CommonData
    {
        /// <summary>
        /// Both properties are plain settable references and stay null until assigned.
        /// </summary>
        public Dictionary<FeatureFlags, bool> FeatureFlags { get; set; }
        public List<Experiment> UserExperiments { get; set; }
    }
}
