/*
 * Holds how long each notification balloon stays visible.
 */
using System;

namespace TelleRen.ContextMenu.Commands;


public class NotifierOptions
{
    public TimeSpan NotificationTimeout { get; init; }
}
