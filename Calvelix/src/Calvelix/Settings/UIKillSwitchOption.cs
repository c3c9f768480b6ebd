/*
 * Builds a bindable kill-switch option that holds the option and a display name looked up from the
 * text resources. The constructor localizes at once, using the given culture or the resources' own
 * culture when none is passed.
 */
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.VPN;
using System.Globalization;
using Caliburn.Micro;

namespace Calvelix.Settings;

public class UIKillSwitchOption : PropertyChangedBase
{
    private string _killSwitchOptionName;

    public UIKillSwitchOption(KillSwitchOptions killSwitchOption, CultureInfo culture = null)
    {
        KillSwitchOption = killSwitchOption;
        Localize(culture);
    }

    public string KillSwitchOptionName
    {
        get => _killSwitchOptionName;
        set => Set(ref _killSwitchOptionName, value);
    }

    internal bool IsStrict => KillSwitchOption == KillSwitchOptions.Strict;

    public KillSwitchOptions KillSwitchOption { get; }

    private void Localize(CultureInfo culture)
    {
        // Only Soft and Strict have a resource key here. Any other value leaves the name as it
        // was, which is null when called from the constructor.
        switch (KillSwitchOption)
        {
            case KillSwitchOptions.Soft:
                KillSwitchOptionName = Texts.ResourceManager.GetString("KillSwitchOptionsScreen_KillSwitchOptions_Soft", culture ?? Texts.Culture);
                break;
            case KillSwitchOptions.Strict:
                KillSwitchOptionName = Texts.ResourceManager.GetString("KillSwitchOptionsScreen_KillSwitchOptions_Strict", culture ?? Texts.Culture);
                break;
        }
    }
}
