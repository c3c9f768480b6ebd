using System.Diagnostics;

namespace Calvelix.Utilities.Antivirus
{
	[DebuggerDisplay("{Name}")]
	public class AntivirusProduct
	{
		/// <summary>
		/// Either value may be null; nothing is validated here.
		/// </summary>
		public AntivirusProduct(string name, string pathToExe)
		{
			this.Name = name;
			this.PathToExe = pathToExe;
		}

		public string Name { get; }

		/// <remarks>
		/// For some reason the path is prefixed by something like "\?\".
		/// </remarks>
		public string PathToExe { get; }
	}
}
