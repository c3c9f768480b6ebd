/*
 * Search text box with a watermark, an error flag, a search type and a command that empties the
 * box and refocuses it. The box takes focus as soon as it loads, and pressing Enter clears the
 * text instead of passing the key on. The delete command is stored in a dependency property but
 * exposed only through a getter, and the constructor fills it once per instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace Calvelix.Controls.Input.SearchField
{
    public class SearchField : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
         "Watermark", typeof(string), typeof(SearchField), new PropertyMetadata(""));

        public static readonly DependencyProperty HasErrorsProperty = DependencyProperty.Register(
         "HasErrors", typeof(bool), typeof(SearchField), new PropertyMetadata(false));
        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(
          "Type", typeof(SearchType), typeof(SearchField), new PropertyMetadata(SearchType.Default));

        /// <summary>
        /// Registered as a normal writable property; the get-only CLR wrapper is the only thing
        /// that stops outside code from setting it.
        /// </summary>
        public static readonly DependencyProperty DeleteTextCommandProperty = DependencyProperty.Register(
            "DeleteTextCommand", typeof(ICommand), typeof(SearchField));

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }
        
        public bool HasErrors
        {
            get => (bool)GetValue(HasErrorsProperty);
            set => SetValue(HasErrorsProperty, value);
        }

        public SearchType Type
        {
            get => (SearchType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public ICommand DeleteTextCommand => (ICommand)GetValue(DeleteTextCommandProperty);

        public SearchField()
        {
            Loaded += OnLoaded;
            SetValue(DeleteTextCommandProperty, new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
                                                                 {
                                                                     Clear();
                                                                     Focus();
                                                                 }));
        }


        /// <summary>
        /// Marking the key handled before calling the base stops the TextBox from acting on Enter,
        /// and checking Handled first leaves keys already consumed elsewhere alone.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Handled == false && e.Key == Key.Enter)
            {
                e.Handled = true;
                Text = string.Empty;
            }

            base.OnKeyDown(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Focus();
        }
    }
}
