/*
 * Starts the WPF application. It first applies the culture named by the "--language" command-line
 * argument, falling back to "en", and only then runs the base startup, so the culture and the WPF
 * language defaults are set before any view is built. It then initialises analytics and file
 * logging and adds TLS 1.2 to the allowed protocols. Last, it displays ShellViewModel as the root
 * view and asks the resolved shell to show its home screen without awaiting it.
 */
namespace BrivaRia;

using System;
using System.Linq;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Autofac;
using IoC;
using IoC.Modules;
using Caliburn.Micro;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows.Analytics;
using Logging;

public class AppBootstrapper : AutofacBootstrapper
{
    private readonly string _languageArg = "--language";

    public AppBootstrapper() : base()
    {
        Initialize();
    }

    protected override void ConfigureContainer(ContainerBuilder builder)
    {
        base.ConfigureContainer(builder);

        builder.RegisterModule<UserInterfaceModule>();
    }

    protected override void OnStartup(object sender, StartupEventArgs e)
    {
        this.InitializeLanguage();
        
        base.OnStartup(sender, e);

        this.InitializeAnalytics();
        NLogConfiguration.Configure();

        // Set TLS Security Protocol
        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

        this.DisplayRootViewForAsync<ShellViewModel>();
        ShellViewModel shellView = this.Resolve<ShellViewModel>();
        shellView.ShowHome().Forget();
    }


    private void InitializeLanguage()
    {
        // For example, the arguments "app.exe --language ar" give "ar", while a trailing
        // "--language" with no value after it gives an empty string and so falls back to "en".
        string lang = this.GetLanguageFromArgs(Environment.GetCommandLineArgs());
        if (string.IsNullOrEmpty(lang))
        {
            lang = "en";
        }
        
        CultureInfo language = new CultureInfo(lang);

        // Setting Culture for app
        CultureInfo.CurrentCulture = language;
        CultureInfo.CurrentUICulture = language;
        CultureInfo.DefaultThreadCurrentUICulture = language;
        CultureInfo.DefaultThreadCurrentCulture = language;

        // this block saving language to XmlLanguage of WPF
        FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
            new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag)));

        // For right-to-left cultures the whole UI is mirrored, but Image is reset to left-to-right
        // so pictures and icons are not flipped.
        if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
        {
            FrameworkElement.FlowDirectionProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(FlowDirection.RightToLeft));
            FrameworkElement.FlowDirectionProperty.OverrideMetadata(typeof(Image),
                new FrameworkPropertyMetadata(FlowDirection.LeftToRight));
        }
    }

    private string GetLanguageFromArgs(string[] args)
    {
        string lang = string.Empty;
        // The flag must match exactly, including case, and only its first occurrence counts; the
        // value is the argument that follows it.
        if (args.Any(x => x == _languageArg))
        {
            int i = Array.IndexOf(args, args.FirstOrDefault(y => y == _languageArg));
            if (i + 1 < args.Length)
            {
                lang = args[i + 1];
            }
        }

        return lang;
    }

    private void InitializeAnalytics()
    {
        this.Resolve<IAnalyticsInitializer>().Initialize();
    }
}
