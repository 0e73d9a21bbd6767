// Stand-in for EasyButtons: the attribute that shows a method as a button in the Unity inspector.
using System;

namespace EasyButtons
{
	/// <summary>
	/// Marks a method the editor offers as a button; there is no inspector here, so it is only a
	/// mark on the method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ButtonAttribute : Attribute
	{
	}
}
