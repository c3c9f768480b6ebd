/*
 * Parse returns the threat name unchanged as its type, without parsing it.
 */
namespace TelleRen.Core.Common
{
	public static class ThreatTypeParser
	{
		public static string Parse(string threatName)
		{
			return threatName;
		}
	}
}
