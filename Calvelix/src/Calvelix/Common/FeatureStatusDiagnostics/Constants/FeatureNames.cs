/*
 * Feature name strings used in feature status diagnostics.
 */
namespace Calvelix.Common.FeatureStatusDiagnostics.Constants;

public static class FeatureNames
{
    public const string Bypasser = "Bypasser";
}
