/*
 * Three environment names; declaration order gives Debug 0, QA 1, Release 2.
 */
namespace Calvelix.Utilities.Environments
{
    public enum EnvironmentName
    {
        Debug,
        QA,
        Release
    }
}
