/*
 * Abstraction over the clipboard that only supports writing text.
 */
namespace Calvelix.Infrastructure.Peripherals;

public interface IClipboard
{
    void SetText(string text);
}
