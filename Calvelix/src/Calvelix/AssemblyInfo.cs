using System.Windows;

// Themes/Generic.xaml holds the default styles of the app's controls that set their own style key.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
