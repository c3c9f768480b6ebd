/*
 * Describes a detected threat by name, path, type, detection time and a selection flag. Equality
 * compares only name, path and type. The hash uses name and path, a subset of those, so equal
 * threats always hash alike.
 */
using System;

namespace Calvelix.Domain.Antivirus
{
    public class ThreatModel
    {
        public string Name { get; set; }
        public string ThreatPath { get; set; }
        public string Type { get; set; }
        public DateTime DetectedDate { get; set; }
        public bool IsSelected { get; set; }

        public override bool Equals(object? obj)
        {
            return obj is ThreatModel model && (model.Name == Name && model.ThreatPath == ThreatPath && model.Type == Type);
        }

        public override int GetHashCode()
        {
            // Combines Name and ThreatPath; either may be null.
            return HashCode.Combine(Name, ThreatPath);
        }
    }
}
