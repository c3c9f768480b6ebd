/*
 * Shows an HTML string in a WebView2 browser and shows a loader in its place whenever content is
 * not ready or cannot be displayed. On each change to HtmlContent, the browser core is created on
 * first use. The first table with class 'row row-1' is then stripped from the markup, the size is
 * checked, and the result is navigated to as a string. Navigation events then switch visibility:
 * starting hides the browser and success shows it. Scripts are turned off once the core is ready,
 * and links asking for a new window go to UrlClickAction.
 */
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Core;
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Calvelix.Utilities;

namespace Calvelix.Controls.WebControls
{
    public partial class WebBrowserDisplay : UserControl
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public static readonly DependencyProperty HtmlContentProperty = DependencyProperty.Register(nameof(HtmlContent), typeof(string), typeof(WebBrowserDisplay));
        public static readonly DependencyProperty UrlClickActionProperty = DependencyProperty.Register(nameof(UrlClickAction), typeof(Action<string>), typeof(WebBrowserDisplay));

        public string HtmlContent
        {
            get => (string)GetValue(HtmlContentProperty);
            set => SetValue(HtmlContentProperty, value);
        }

        public Action<string> UrlClickAction
        {
            get => (Action<string>)GetValue(UrlClickActionProperty);
            set => SetValue(UrlClickActionProperty, value);
        }

        public WebBrowserDisplay()
        {
            this.InitializeComponent();
            SetContentVisibility(false);
            BrowserControl.NavigationCompleted += OnContentNavigationCompleted;
            BrowserControl.NavigationStarting += OnContentNavigationStarting;
            BrowserControl.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;
        }

        /// <summary>
        /// Runs on every dependency property change but acts only on HtmlContent. Because it is
        /// async void, failures are caught here, logged, and leave the loader showing.
        /// </summary>
        protected override async void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != HtmlContentProperty)
            {
                return;
            }

            try
            {
                // The core is created only on the first content change, and later changes reuse
                // it. If creation was skipped, the next change tries again.
                if (BrowserControl.CoreWebView2 == null)
                {
                    await InitializeCoreView();
                }
                var contentWithXNodeRemoved = RemoveXNode();
                DisplayContent(contentWithXNodeRemoved);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to display content due to exception.");
                SetContentVisibility(false);
            }
        }

        private void OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            _logger.Info(e.InitializationException, $"Core view initialization completed, is success: {e.IsSuccess}");

            if (!e.IsSuccess)
            {
                SetContentVisibility(false);
                return;
            }

            // Runs after the core exists, so these settings apply to every page shown afterwards.
            BrowserControl.CoreWebView2.Settings.IsScriptEnabled = false;
            BrowserControl.CoreWebView2.NewWindowRequested += OnNewWindowRequested;
            _logger.Info($"User data folder: {BrowserControl.CoreWebView2.Environment.UserDataFolder}");
        }

        private void OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Marking the request handled stops WebView2 from opening its own window. The URI goes
            // to UrlClickAction instead, and with no action set the link does nothing.
            e.Handled = true;
            UrlClickAction?.Invoke(e.Uri);
        }

        private string RemoveXNode()
        {
            var htmlDoc = new HtmlDocument();
            // Parsing sits outside the try, so an exception here reaches the catch in
            // OnPropertyChanged instead of falling back to the raw content.
            htmlDoc.LoadHtml(HtmlContent);

            try
            {
                // Only the first matching table is removed, and its class attribute must equal
                // 'row row-1' exactly. If nothing matches, the markup is returned as re-serialized
                // from the parse but with no node removed.
                htmlDoc.DocumentNode.SelectSingleNode(@"//table[@class='row row-1']")?.Remove();
            }
            catch
            {
                _logger.Warn("Failed to remove X node");
                return HtmlContent;
            }

            return htmlDoc.DocumentNode.OuterHtml;
        }

        private async Task InitializeCoreView()
        {
            _logger.Info("Initializing core view...");

            var localAppDataPath = SpecialPaths.GetCalvelixLocalAppDataPath();
            // With no path, no environment is created and CoreWebView2 stays null.
            if (!string.IsNullOrEmpty(localAppDataPath))
            {
                var settingsCoreEnvironment = await CoreWebView2Environment.CreateAsync(browserExecutableFolder: null, userDataFolder: localAppDataPath);
                await BrowserControl.EnsureCoreWebView2Async(settingsCoreEnvironment);
            }
        }

        private void DisplayContent(string content)
        {
            // The size limit is checked first. Content rejected by either test leaves the loader
            // showing, and navigation is not attempted.
            if (DoesContentSizeExceedLimit(content) || string.IsNullOrEmpty(content))
            {
                _logger.Error("Cannot display content because of content size or empty content.");
                SetContentVisibility(false);
                return;
            }

            BrowserControl.NavigateToString(content);
        }

        private void OnContentNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            _logger.Info("Content navigation starting...");
            SetContentVisibility(false);
        }

        private void OnContentNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            _logger.Info($"Content navigation completed, is success: {e.IsSuccess}");
            // A failed navigation leaves the browser collapsed and the loader shown.
            SetContentVisibility(e.IsSuccess);
        }

        private static bool DoesContentSizeExceedLimit(string content)
        {
            // The comparison is strict: a size of exactly 2 passes, while 2.5 is rejected.
            const decimal sizeLimitInMb = 2;
            return Dimensions.GetSizeInMegabytes(content) > sizeLimitInMb;
        }

        /// <summary>
        /// Browser and loader always get opposite visibilities, so exactly one of them is shown.
        /// The other is collapsed, not hidden, so it takes no layout space.
        /// </summary>
        private void SetContentVisibility(bool isContentVisible)
        {
            Visibility GetVisibility(bool isVisible)
            {
                return isVisible ? Visibility.Visible : Visibility.Collapsed;
            }

            BrowserControl.Visibility = GetVisibility(isContentVisible);
            Loader.Visibility = GetVisibility(!isContentVisible);
        }
    }
}
