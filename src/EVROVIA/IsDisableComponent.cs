/*
 * Holds one flag; objects with it set are skipped by the level table passes.
 */
using UnityEngine;

namespace EVROVIA
{
	public class IsDisableComponent
	{
		public bool Value;

		public IsDisableComponent(bool value)
		{
			Value = value;
		}
	}
}
