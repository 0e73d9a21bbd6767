using UnityEngine;

namespace Root
{
	/// <summary>
	/// Puts the player in group 0 or 1 of each test at random the first time the test is asked
	/// for, and keeps the group so the player stays in it.
	/// </summary>
	public class ABTestModule : IABTestService
	{
		/// <summary>
		/// Put before the test key when saving the group.
		/// </summary>
		private const string SaveKeyPrefix = "ABTest_";

		private IDataService m_Data;

		/// <summary>
		/// Initializes a new instance of the <see cref="Root.ABTestModule"/> class.
		/// </summary>
		/// <param name="data">Data.</param>
		public ABTestModule(IDataService data)
		{
			m_Data = data;
		}

		/// <summary>
		/// Gets the player's group for a test.
		/// </summary>
		/// <returns>0 or 1.</returns>
		/// <param name="key">Test key.</param>
		public int GetValue(string key)
		{
			string saved = m_Data.GetString(SaveKeyPrefix + key, string.Empty);
			if (saved == "0") {
				return 0;
			}
			if (saved == "1") {
				return 1;
			}

			int group = Random.Range(0, 2);
			m_Data.SetString(SaveKeyPrefix + key, group == 0 ? "0" : "1");
			return group;
		}
	}
}
