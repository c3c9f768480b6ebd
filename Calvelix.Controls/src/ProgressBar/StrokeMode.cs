/*
 * Three stroke modes; Middle is first, so default(StrokeMode) is Middle.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Calvelix.Controls.ProgressBar;

public enum StrokeMode {
    Middle,
    Inside,
    Outside
}
