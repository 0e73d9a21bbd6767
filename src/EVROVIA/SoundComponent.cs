namespace EVROVIA
{
	using UnityEngine;

	public class SoundComponent
	{
		public AudioClip Clip;

		public SoundComponent(AudioClip clip)
		{
			Clip = clip;
		}
	}
}
