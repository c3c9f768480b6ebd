/*
 * Label sizes available to labels: regular or small.
 */
namespace Calvelix.Controls.Labels;

public enum LabelSize
{
    Regular,
    Small
}
