using Microsoft.Xaml.Behaviors;
using Calvelix.Controls.Converters;
using Calvelix.Controls.Misc.Onboarding;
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
using System.Windows.Shapes;

namespace Calvelix.Controls.Misc.Onboarding {
    /// <summary>
    /// OnboardingInstallAndUse
    /// </summary>
    public class OnboardingInstallAndUse : UserControl, IComponentConnector {

        #region Private Variables

        internal Canvas svg126;

        internal Canvas g124;

        internal Path path2;

        internal Canvas g6;

        internal Path path4;

        internal Path path8;

        internal Path path10;

        internal Path path12;

        internal Canvas g20;

        internal Path path14;

        internal Path path16;

        internal Path path18;

        internal Path path22;

        internal Path path24;

        internal Path path26;

        internal Path path28;

        internal Path path30;

        internal Path path32;

        internal Path path34;

        internal Path path36;

        internal Canvas g48;

        internal Path path38;

        internal Path path40;

        internal Path path42;

        internal Path path44;

        internal Ellipse ellipse46;

        internal Path path50;

        internal Path path52;

        internal Path path54;

        internal Path path56;

        internal Path path58;

        internal Path path60;

        internal Path path62;

        internal Path path64;

        internal Path path66;

        internal Ellipse circle68;

        internal Path path70;

        internal Path path72;

        internal Canvas g78;

        internal Path path74;

        internal Path path76;

        internal Path path80;

        internal Path path82;

        internal Path path84;

        internal Path path86;

        internal Path path88;

        internal Path path90;

        internal Path path92;

        internal Path path94;

        internal Path path96;

        internal Path path98;

        internal Path path100;

        internal Path path102;

        internal Path path104;

        internal Path path106;

        internal Canvas g110;

        internal Path path108;

        internal Path path112;

        internal Canvas g118;

        internal Ellipse ellipse114;

        internal Path path116;

        internal Path path120;

        internal Path path122;
        #endregion

        #region Private Fields

        private bool _contentLoaded;

        #endregion

        /// <summary>
        /// OnboardingInstallAndUse
        /// </summary>
        public OnboardingInstallAndUse() {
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
            System.Uri resourceLocater = new System.Uri("/Calvelix.Controls;V6.4.0.999;component/misc/onboarding/onboardinginstallanduse.xa" +
                    "ml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Misc\Onboarding\OnboardingInstallAndUse.xaml"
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
            switch (connectionId)
            {
            case 1:
            this.svg126 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 2:
            this.g124 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 3:
            this.path2 = ((System.Windows.Shapes.Path)(target));
            return;
            case 4:
            this.g6 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 5:
            this.path4 = ((System.Windows.Shapes.Path)(target));
            return;
            case 6:
            this.path8 = ((System.Windows.Shapes.Path)(target));
            return;
            case 7:
            this.path10 = ((System.Windows.Shapes.Path)(target));
            return;
            case 8:
            this.path12 = ((System.Windows.Shapes.Path)(target));
            return;
            case 9:
            this.g20 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 10:
            this.path14 = ((System.Windows.Shapes.Path)(target));
            return;
            case 11:
            this.path16 = ((System.Windows.Shapes.Path)(target));
            return;
            case 12:
            this.path18 = ((System.Windows.Shapes.Path)(target));
            return;
            case 13:
            this.path22 = ((System.Windows.Shapes.Path)(target));
            return;
            case 14:
            this.path24 = ((System.Windows.Shapes.Path)(target));
            return;
            case 15:
            this.path26 = ((System.Windows.Shapes.Path)(target));
            return;
            case 16:
            this.path28 = ((System.Windows.Shapes.Path)(target));
            return;
            case 17:
            this.path30 = ((System.Windows.Shapes.Path)(target));
            return;
            case 18:
            this.path32 = ((System.Windows.Shapes.Path)(target));
            return;
            case 19:
            this.path34 = ((System.Windows.Shapes.Path)(target));
            return;
            case 20:
            this.path36 = ((System.Windows.Shapes.Path)(target));
            return;
            case 21:
            this.g48 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 22:
            this.path38 = ((System.Windows.Shapes.Path)(target));
            return;
            case 23:
            this.path40 = ((System.Windows.Shapes.Path)(target));
            return;
            case 24:
            this.path42 = ((System.Windows.Shapes.Path)(target));
            return;
            case 25:
            this.path44 = ((System.Windows.Shapes.Path)(target));
            return;
            case 26:
            this.ellipse46 = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 27:
            this.path50 = ((System.Windows.Shapes.Path)(target));
            return;
            case 28:
            this.path52 = ((System.Windows.Shapes.Path)(target));
            return;
            case 29:
            this.path54 = ((System.Windows.Shapes.Path)(target));
            return;
            case 30:
            this.path56 = ((System.Windows.Shapes.Path)(target));
            return;
            case 31:
            this.path58 = ((System.Windows.Shapes.Path)(target));
            return;
            case 32:
            this.path60 = ((System.Windows.Shapes.Path)(target));
            return;
            case 33:
            this.path62 = ((System.Windows.Shapes.Path)(target));
            return;
            case 34:
            this.path64 = ((System.Windows.Shapes.Path)(target));
            return;
            case 35:
            this.path66 = ((System.Windows.Shapes.Path)(target));
            return;
            case 36:
            this.circle68 = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 37:
            this.path70 = ((System.Windows.Shapes.Path)(target));
            return;
            case 38:
            this.path72 = ((System.Windows.Shapes.Path)(target));
            return;
            case 39:
            this.g78 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 40:
            this.path74 = ((System.Windows.Shapes.Path)(target));
            return;
            case 41:
            this.path76 = ((System.Windows.Shapes.Path)(target));
            return;
            case 42:
            this.path80 = ((System.Windows.Shapes.Path)(target));
            return;
            case 43:
            this.path82 = ((System.Windows.Shapes.Path)(target));
            return;
            case 44:
            this.path84 = ((System.Windows.Shapes.Path)(target));
            return;
            case 45:
            this.path86 = ((System.Windows.Shapes.Path)(target));
            return;
            case 46:
            this.path88 = ((System.Windows.Shapes.Path)(target));
            return;
            case 47:
            this.path90 = ((System.Windows.Shapes.Path)(target));
            return;
            case 48:
            this.path92 = ((System.Windows.Shapes.Path)(target));
            return;
            case 49:
            this.path94 = ((System.Windows.Shapes.Path)(target));
            return;
            case 50:
            this.path96 = ((System.Windows.Shapes.Path)(target));
            return;
            case 51:
            this.path98 = ((System.Windows.Shapes.Path)(target));
            return;
            case 52:
            this.path100 = ((System.Windows.Shapes.Path)(target));
            return;
            case 53:
            this.path102 = ((System.Windows.Shapes.Path)(target));
            return;
            case 54:
            this.path104 = ((System.Windows.Shapes.Path)(target));
            return;
            case 55:
            this.path106 = ((System.Windows.Shapes.Path)(target));
            return;
            case 56:
            this.g110 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 57:
            this.path108 = ((System.Windows.Shapes.Path)(target));
            return;
            case 58:
            this.path112 = ((System.Windows.Shapes.Path)(target));
            return;
            case 59:
            this.g118 = ((System.Windows.Controls.Canvas)(target));
            return;
            case 60:
            this.ellipse114 = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 61:
            this.path116 = ((System.Windows.Shapes.Path)(target));
            return;
            case 62:
            this.path120 = ((System.Windows.Shapes.Path)(target));
            return;
            case 63:
            this.path122 = ((System.Windows.Shapes.Path)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
