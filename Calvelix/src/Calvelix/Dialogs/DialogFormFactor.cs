/*
 * Internal layout mode: the dialog fits its container, or it overflows in height.
 */
namespace Calvelix.Dialogs;

internal enum DialogFormFactor
{
    Contained,
    HeightOverflow
}
