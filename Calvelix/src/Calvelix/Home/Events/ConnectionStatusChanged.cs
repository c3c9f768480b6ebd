/*
 * Immutable message pairing a status title with a safety state, both set once at construction.
 */
using TelleRen.Scan.Models;
using Calvelix.Controls.CustomComponents;

namespace Calvelix.Home.Events;

public class ConnectionStatusChanged
{
    public ConnectionStatusChanged(StatusTitleModel title, SafetyState safetyState)
    {
        Title = title;
        SafetyState = safetyState;
    }

    public StatusTitleModel Title { get; }

    public SafetyState SafetyState { get; }
}
