using System;
using UnityEngine;

namespace Root
{
	/// <summary>
	/// Keeps data in PlayerPrefs under a key prefix, so two modules (normal and secure) never
	/// share a key. Strings are kept as they are; objects as JSON made by the json service.
	/// </summary>
	public class PlayerPrefsDataModule : IDataService
	{
		/// <summary>
		/// Holds a value that the json service cannot take on its own (an array, a number, a bool).
		/// </summary>
		[Serializable]
		private class ValueWrapper<TValue>
		{
			public TValue value;
		}

		private readonly string m_KeyPrefix;

		private readonly IJsonService m_Json;

		/// <summary>
		/// Initializes a new instance of the <see cref="Root.PlayerPrefsDataModule"/> class.
		/// </summary>
		/// <param name="keyPrefix">Put before every key.</param>
		/// <param name="json">Json.</param>
		public PlayerPrefsDataModule(string keyPrefix, IJsonService json)
		{
			m_KeyPrefix = keyPrefix;
			m_Json = json;
		}

		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <returns>The saved string, or defaultValue.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public string GetString(string key, string defaultValue)
		{
			return PlayerPrefs.GetString(m_KeyPrefix + key, defaultValue);
		}

		/// <summary>
		/// Sets the string.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void SetString(string key, string value)
		{
			PlayerPrefs.SetString(m_KeyPrefix + key, value);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Gets the object. An asset (a UnityEngine.Object) is read into a copy of defaultValue,
		/// so fields missing from the saved JSON keep the default's values.
		/// </summary>
		/// <returns>The saved object, or defaultValue when nothing readable is saved.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <typeparam name="T">The type saved.</typeparam>
		public T GetObject<T>(string key, T defaultValue)
		{
			string json = PlayerPrefs.GetString(m_KeyPrefix + key, string.Empty);
			if (string.IsNullOrEmpty(json)) {
				return defaultValue;
			}

			try {
				if (typeof(UnityEngine.Object).IsAssignableFrom(typeof(T))) {
					var asset = defaultValue as UnityEngine.Object;
					if (asset == null) {
						return defaultValue;
					}
					var copy = UnityEngine.Object.Instantiate(asset);
					JsonUtility.FromJsonOverwrite(json, copy);
					return (T)(object)copy;
				}

				var wrapper = m_Json.FromJson<ValueWrapper<T>>(json);
				if (wrapper == null) {
					return defaultValue;
				}
				return wrapper.value;
			} catch (Exception e) {
				Debug.LogWarning("Unreadable data under " + m_KeyPrefix + key + ": " + e.Message);
				return defaultValue;
			}
		}

		/// <summary>
		/// Sets the object; null removes the key.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="obj">Object.</param>
		public void SetObject(string key, object obj)
		{
			if (obj == null) {
				PlayerPrefs.DeleteKey(m_KeyPrefix + key);
				PlayerPrefs.Save();
				return;
			}

			string json;
			if (obj is UnityEngine.Object) {
				json = m_Json.ToJson(obj);
			} else {
				var wrapperType = typeof(ValueWrapper<>).MakeGenericType(obj.GetType());
				var wrapper = Activator.CreateInstance(wrapperType);
				wrapperType.GetField("value").SetValue(wrapper, obj);
				json = m_Json.ToJson(wrapper);
			}

			PlayerPrefs.SetString(m_KeyPrefix + key, json);
			PlayerPrefs.Save();
		}
	}
}
