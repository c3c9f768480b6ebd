using Microsoft.Xaml.Behaviors;
using Calvelix.Controls.Converters;
using Calvelix.Controls.Misc.LocationTypes;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;

namespace Calvelix.Controls.Misc.LocationTypes {
    /// <summary>
    /// StaticLocationBadge
    /// </summary>
    public class StaticLocationBadge : UserControl, IComponentConnector {

        #region Private Fields

        private bool _contentLoaded;

        #endregion

        /// <summary>
        /// StaticLocationBadge
        /// </summary>
        public StaticLocationBadge() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "9.0.11.0")]
        public void InitializeComponent() {
            if (this._contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Calvelix.Controls;V6.4.0.999;component/misc/locationtypes/staticlocationbadge" +
                    ".xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Misc\LocationTypes\StaticLocationBadge.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [DebuggerNonUserCode()]
        [GeneratedCode("PresentationBuildTasks", "9.0.11.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}
