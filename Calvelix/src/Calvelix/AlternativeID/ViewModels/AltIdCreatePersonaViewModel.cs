using Caliburn.Micro;

namespace Calvelix.AlternativeID.ViewModels;

/// <summary>
/// The create-persona section of the profile details; its view (AltIdCreatePersonaView) binds no
/// members.
/// </summary>
public class AltIdCreatePersonaViewModel : Screen
{
}
