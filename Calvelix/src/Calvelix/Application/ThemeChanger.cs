/*
 * Switches the application between light and dark themes by swapping three pairs of resource
 * dictionaries in the application's merged dictionaries: legacy colours, new design-system colours
 * and illustrations. Each dictionary is created once in a static field, so the instance removed
 * later is the same object that was added earlier, and Remove can find it by reference.
 */
using System;
using System.Windows;

namespace Calvelix.Application;

public static class ThemeChanger
{
    /// <summary>
    /// A relative URI resolves against the application's own assembly. The pack URIs below load
    /// from the Calvelix.Controls assembly.
    /// </summary>
    private static readonly ResourceDictionary _legacyLightModeResource = new() { Source = new Uri("Application/Styles/LegacyLightModeColors.xaml", UriKind.RelativeOrAbsolute) };
    private static readonly ResourceDictionary _legacyDarkModeResource = new() { Source = new Uri("Application/Styles/LegacyDarkModeColors.xaml", UriKind.RelativeOrAbsolute) };
    
    private static readonly ResourceDictionary _lightModeColorsNewDesignSystemResource = new() { Source = new Uri("pack://application:,,,/Calvelix.Controls;component/Themes/LightModeColorsNewDesignSystem.xaml", UriKind.RelativeOrAbsolute) };
    private static readonly ResourceDictionary _darkModeColorsNewDesignSystemResource = new() { Source = new Uri("pack://application:,,,/Calvelix.Controls;component/Themes/DarkModeColorsNewDesignSystem.xaml", UriKind.RelativeOrAbsolute) };

    private static readonly ResourceDictionary _darkModeIllustrationsResource = new() { Source = new Uri("pack://application:,,,/Calvelix.Controls;component/Themes/DarkModeIllustrations.xaml", UriKind.RelativeOrAbsolute) };
    private static readonly ResourceDictionary _lightModeIllustrationsResource = new() { Source = new Uri("pack://application:,,,/Calvelix.Controls;component/Themes/LightModeIllustrations.xaml", UriKind.RelativeOrAbsolute) };

    /// <summary>
    /// Each pair holds the light and dark variant of one resource set, so ChangeResource can merge
    /// one and drop the other.
    /// </summary>
    private static readonly ResourceDictionaryPair _legacyColorResources = new(_legacyLightModeResource, _legacyDarkModeResource);
    private static readonly ResourceDictionaryPair _illustrationResources = new(_lightModeIllustrationsResource, _darkModeIllustrationsResource);
    private static readonly ResourceDictionaryPair _newDesignSystemColorResources = new(_lightModeColorsNewDesignSystemResource, _darkModeColorsNewDesignSystemResource);

    /// <summary>
    /// The sets are swapped in a fixed order. WPF resolves a key from the most recently merged
    /// dictionary first, so the illustrations, added last, take precedence over any key they share
    /// with the colour sets.
    /// </summary>
    public static void Set(bool isDark)
    {
        var application = System.Windows.Application.Current;
        ChangeResource(application, isDark, _legacyColorResources);
        ChangeResource(application, isDark, _newDesignSystemColorResources);
        ChangeResource(application, isDark, _illustrationResources);
    }

    private static void ChangeResource(System.Windows.Application application, bool isDark, ResourceDictionaryPair resource)
    {
        // Remove of an absent dictionary returns false without throwing, so this also works on the
        // first call, when the opposite variant was never merged.
        application.Resources.MergedDictionaries.Remove(isDark ? resource.LightModeDictionary : resource.DarkModeDictionary);
        application.Resources.MergedDictionaries.Add(isDark ? resource.DarkModeDictionary : resource.LightModeDictionary);
    }

    private record ResourceDictionaryPair(ResourceDictionary LightModeDictionary, ResourceDictionary DarkModeDictionary);
}
