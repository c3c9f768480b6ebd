/*
 * Code-behind for the Virus partial class, holding only a parameterless constructor with an empty
 * body.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Controls.Misc.Antivirus;

public partial class Virus
{
    #region Constructors
    public Virus()
    {
    }
    #endregion
}
