/*
 * An immutable event object that holds one boolean, set at construction and readable only.
 */
namespace Calvelix.Domain.Window.Events
{
    public class WindowStateChanged
    {
        private readonly bool _isOpen;

        public WindowStateChanged(bool isOpen)
        {
            _isOpen = isOpen;
        }

        public bool IsOpen => _isOpen;
    }
}
