/*
 * Declares synchronous auto-start control; EnableAutoStart takes an optional noShow flag that
 * defaults to false.
 */
namespace Calvelix.Domain.Settings
{
    public interface IOsAutoStartController
    {
        bool IsAutoStartEnabled();
        void EnableAutoStart(bool noShow = false);
        void DisableAutoStart();
    }
}
