/*
 * One dialog's display state; equality and hash use only DialogName, so a HashSet keeps at most
 * one entry per dialog name, whatever the other fields hold.
 */
using System;

namespace Calvelix.Domain.Dialogs
{
    public class DialogDisplayHistoryEntry
    {
        public required string DialogName { get; init; }

        public bool IsShown { get; set; }

        public bool IsDisabled { get; set; }

        public DateTimeOffset? LastTimeShown { get; set; }

        public override bool Equals(object obj)
        {
            return Equals(DialogName, (obj as DialogDisplayHistoryEntry)?.DialogName);
        }

        public override int GetHashCode()
        {
            return DialogName.GetHashCode();
        }
    }
}
