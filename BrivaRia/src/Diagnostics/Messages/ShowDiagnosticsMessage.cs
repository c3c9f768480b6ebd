/*
 * Empty sealed message class; it carries no data, only its type.
 */
namespace BrivaRia.Diagnostics.Messages;

public sealed class ShowDiagnosticsMessage
{
}
