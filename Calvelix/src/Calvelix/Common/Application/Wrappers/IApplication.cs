/*
 * Returns the main window handle as a nullable native integer.
 */
namespace Calvelix.Common.Application.Wrappers;

public interface IApplication
{
    nint? GetMainWindowHandle();
}
