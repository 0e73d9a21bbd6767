using System;

namespace Root
{
	/// <summary>
	/// A user as the scoreboard server answers it.
	/// </summary>
	[Serializable]
	public class UserInfo
	{
		public string name;
	}
}
