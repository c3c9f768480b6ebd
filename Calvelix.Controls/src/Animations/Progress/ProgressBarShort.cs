/*
 * Code-behind for a user control whose markup InitializeComponent loads at construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Animations.Progress;

public partial class ProgressBarShort : UserControl {
    public ProgressBarShort() {
        InitializeComponent();
    }
}
