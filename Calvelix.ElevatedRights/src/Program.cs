/*
 * Records one informational Windows event log entry when run, then exits.
 */
using System.Diagnostics;


namespace Calvelix.ElevatedRights {
	class Program {
		public static void Main() {
			EventLog.WriteEntry("Calvelix Admin Rights Prompt", "Admin rights granted.", EventLogEntryType.Information);
		}
	}
}
