using System.Windows.Controls;

namespace Calvelix.LoginWithCode.Views
{
    /// <summary>
    /// Interaction logic for LoginCodeInputView.xaml
    /// </summary>
    public partial class LoginCodeInputView : UserControl
    {
        public LoginCodeInputView()
        {
            // Loads the markup; the view model is supplied by the framework, not created here.
            InitializeComponent();
        }
    }
}
