/*
 * Code-behind for the FolderOpen partial class, holding only a parameterless constructor with an
 * empty body.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class FolderOpen
{
    #region Constructors
    public FolderOpen()
    {
    }
    #endregion
}
