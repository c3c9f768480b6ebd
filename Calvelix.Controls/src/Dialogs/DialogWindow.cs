/*
 * Window that keeps its centre in place when its rendered size changes, moving Top and Left by
 * half of each size change.
 */
using System.Windows;

namespace Calvelix.Controls.Dialogs;

public class DialogWindow: Window
{
    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
    {
        base.OnRenderSizeChanged(sizeInfo);
        
        if (sizeInfo.HeightChanged)
        {
            // For example, a height going from 400 to 300 adds 50 to Top, so the window shrinks
            // equally from top and bottom.
            Top += (sizeInfo.PreviousSize.Height - sizeInfo.NewSize.Height) / 2 ;
        }

        if (sizeInfo.WidthChanged)
        {
            Left += (sizeInfo.PreviousSize.Width - sizeInfo.NewSize.Width) / 2;
        }
    }
}
