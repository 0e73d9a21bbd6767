using System;
using UnityEngine;

namespace Root
{
	public class UnityJsonModule : IJsonService
	{
		/// <summary>
		/// Froms the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="json">Json.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T FromJson<T>(string json)
		{
			// Thin wrapper over JsonUtility. T must be a type JsonUtility can fill, and invalid
			// JSON throws to the caller.
			return JsonUtility.FromJson<T>(json);
		}

		/// <summary>
		/// Toes the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="obj">Object.</param>
		public string ToJson(object obj)
		{
			return JsonUtility.ToJson(obj);
		}
	}
}
