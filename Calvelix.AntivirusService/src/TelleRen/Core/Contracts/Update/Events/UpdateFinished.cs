using TelleRen.Core.Contracts.Update.Models;

namespace TelleRen.Core.Contracts.Update.Events
{
	/// <summary>
	/// Immutable event that carries the outcome of one update run.
	/// </summary>
	public class UpdateFinished
	{
		public UpdateFinished(UpdateResult result, bool isSystemUpdate)
		{
			Result = result;
			IsSystemUpdate = isSystemUpdate;
		}
		public UpdateResult Result { get; }
		/// <summary>
		/// true if this update was a check initiated by system to check updates, false if triggered by user.
		/// </summary>
		public bool IsSystemUpdate { get; }
	}
}
