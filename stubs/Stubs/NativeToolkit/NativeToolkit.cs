// Stand-in for NativeToolkit: the device's native alert dialog, printed to the console instead.
using System;
using UnityEngine;

public static class NativeToolkit
{
	/// <summary>
	/// Prints the alert.
	/// </summary>
	public static void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "OK")
	{
		Debug.Log("[Alert] " + title + ": " + message);
	}
}
