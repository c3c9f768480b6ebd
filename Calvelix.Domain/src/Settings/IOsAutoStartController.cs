/*
 * Declares synchronous OS auto-start checks and toggles; noShow defaults to false.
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
