/*
 * HomeViewModel and ResetFailureModalViewModel publish this message without data to open the reset
 * warning modal.
 */
using System.Windows.Controls;

namespace BrivaRia.Home.Messages;

public sealed class ShowResetWarningModalMessage()
{
}
