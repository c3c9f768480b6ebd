namespace TelleRen.Core.WebcamProtection.WebcamActivityReporting
{
	/// <summary>
	/// The constants class defines public constants for HRESULT values.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The operation completed successfully.
		/// </summary>
		public const int OkResult = 0;
	}
}
