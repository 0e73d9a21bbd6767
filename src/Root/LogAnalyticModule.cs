using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Root
{
	/// <summary>
	/// Analytics without a backend: every pushed event is written to the log.
	/// </summary>
	public class LogAnalyticModule : IAnalyticEvent
	{
		/// <summary>
		/// Writes "[Analytics] name value k=v ..." to the log.
		/// </summary>
		/// <param name="name">Event name.</param>
		/// <param name="value">Value.</param>
		/// <param name="param">Parameters, may be null.</param>
		public void PushEvent(string name, float value, Dictionary<string, object> param)
		{
			var line = new StringBuilder("[Analytics] ");
			line.Append(name);
			line.Append(' ');
			line.Append(value.ToString(CultureInfo.InvariantCulture));

			if (param != null) {
				foreach (var pair in param) {
					line.Append(' ');
					line.Append(pair.Key);
					line.Append('=');
					line.Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
				}
			}

			Debug.Log(line.ToString());
		}
	}
}
