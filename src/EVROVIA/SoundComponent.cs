namespace EVROVIA
{
	using UnityEngine;

	/// <summary>
	/// The sound clip of an obstacle type.
	/// </summary>
	public class SoundComponent
	{
		public AudioClip Clip;

		public SoundComponent(AudioClip clip)
		{
			Clip = clip;
		}
	}
}
