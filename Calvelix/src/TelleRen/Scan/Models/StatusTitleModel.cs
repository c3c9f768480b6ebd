/*
 * Holds the translated titles of a scan status display as bindable properties. SetTitle replaces
 * the safety and neutral titles together. The three-argument overload also sets the secondary
 * title, which the two-argument overload leaves as it was. The backing fields start as null
 * despite their non-nullable type, so reads before the first SetTitle call return null.
 */
using Caliburn.Micro;
using Calvelix.Application.Languages;

namespace TelleRen.Scan.Models;

public class StatusTitleModel : PropertyChangedBase
{
    private ITranslation _safetyTitle = null!;
    private ITranslation _neutralTitle = null!;
    private ITranslation _neutralTitleSecondary = null!;

    public ITranslation SafetyTitle
    {
        get => _safetyTitle;
        private set => Set(ref _safetyTitle, value);
    }

    public ITranslation NeutralTitle
    {
        get => _neutralTitle;
        private set => Set(ref _neutralTitle, value);
    }
    
    public ITranslation NeutralTitleSecondary
    {
        get => _neutralTitleSecondary;
        // Unlike the other two titles, this setter is public, so callers can change it by itself
        // without calling SetTitle.
        set => Set(ref _neutralTitleSecondary, value);
    }

    public void SetTitle(ITranslation safetyTitle, ITranslation neutralTitle)
    {
        SafetyTitle = safetyTitle;
        NeutralTitle = neutralTitle;
    }

    public void SetTitle(ITranslation safetyTitle, ITranslation neutralTitle, ITranslation secondaryNeutralTitle)
    {
        SafetyTitle = safetyTitle;
        NeutralTitle = neutralTitle;
        NeutralTitleSecondary = secondaryNeutralTitle;
    }
}
