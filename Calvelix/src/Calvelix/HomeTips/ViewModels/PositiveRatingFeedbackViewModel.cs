using Caliburn.Micro;

namespace Calvelix.HomeTips.ViewModels;

/// <summary>
/// The brief thank-you notice shown after the user rated the connection speed up; it shows text
/// only and binds no members.
/// </summary>
public class PositiveRatingFeedbackViewModel : Screen
{
}
