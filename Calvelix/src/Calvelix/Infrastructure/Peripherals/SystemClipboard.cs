/*
 * Copies text to the Windows clipboard through the WPF Clipboard class.
 */
using System.Windows;

namespace Calvelix.Infrastructure.Peripherals
{
    public class SystemClipboard : IClipboard
    {
        public void SetText(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
