using System.Windows.Controls;

namespace Calvelix.Anonymous.Authentication.Templates;

/// <summary>
/// The base of the sign-in screens (credentials, code, two-step code, registration, manual
/// connection): a control whose content is the screen's form.
/// </summary>
public class AuthenticationTemplateControl : UserControl
{
}
