/*
 * Test double for the provider interface that returns hard-coded products; its only state is a
 * call counter.
 */
using System.Collections.Generic;

namespace Calvelix.Utilities.Antivirus
{
	public class FakeAntivirusProductsProvider : IAntivirusProductsProvider
	{
		private int _timesRequested;

		public ICollection<AntivirusProduct> GetAntivirusProducts()
		{
			// The first two calls return two products and every later call returns an empty list,
			// because the counter reaches 2 after call two.
			if (this._timesRequested > 1)
			{
				return new List<AntivirusProduct>();
			}

			this._timesRequested++;

			return new[]
			{
				new AntivirusProduct
				(
					"Test 1",
					"C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe"
				),
				new AntivirusProduct
				(
					"Test 2",
					"C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe"
				)
			};
		}

		/// <summary>
		/// Ignores the counter and returns the same two entries on every call.
		/// </summary>
		public ICollection<AntivirusProduct> GetLeftoverAntivirusProducts()
		{
			return new[]
			{
				new AntivirusProduct
				(
					"Test Leftover 1",
					"C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe"
				),
				new AntivirusProduct
				(
					"Test Leftover 2",
					"C:\\Program Files (x86)\\Calvelix\\Calvelix.ElevatedRights.exe"
				)
			};
		}
	}
}
