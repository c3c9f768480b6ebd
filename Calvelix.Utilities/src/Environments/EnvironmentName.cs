/*
 * Environment names; Debug is the zero value, so default(EnvironmentName) is Debug.
 */
namespace Calvelix.Utilities.Environments;

public enum EnvironmentName
{
    Debug,
    QA,
    Release
}
