/*
 * Code-behind for a user control whose constructor only loads its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Calvelix.Settings.Views
{
    public partial class MyPlanView : UserControl
    {
        public MyPlanView()
        {
            InitializeComponent();
        }
    }
}
