using System.Collections.Generic;

namespace Root
{
	public interface IAnalyticEvent
	{
		/// <summary>
		/// Pushes one event; param may be null.
		/// </summary>
		void PushEvent(string name, float value, Dictionary<string, object> param);
	}
}
