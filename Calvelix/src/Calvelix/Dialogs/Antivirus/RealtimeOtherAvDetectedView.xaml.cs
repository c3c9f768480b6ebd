/*
 * Code-behind for the view that lists other detected antivirus products; it holds just an empty
 * constructor and no event handlers.
 */
using Caliburn.Micro;
using Calvelix.Dialogs.Antivirus;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Dialogs.Antivirus;
/// <summary>
/// Interaction logic for RealtimeOtherAvDetectedView.xaml
/// </summary>
public partial class RealtimeOtherAvDetectedView
{
    public RealtimeOtherAvDetectedView()
    {
    }
}
