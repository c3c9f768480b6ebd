/*
 * Lists release stages; None is first and so the default value.
 */
namespace Calvelix.Utilities.AppVersion.Models;

public enum ReleaseStage
{
    None,
    Rc,
    Beta,
    Stable
}
