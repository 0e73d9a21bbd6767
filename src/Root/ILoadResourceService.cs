using UnityEngine;

namespace Root
{
	public interface ILoadResourceService
	{
		/// <summary>
		/// Loads the texture at a resources path; null when there is none.
		/// </summary>
		Texture2D LoadTexture2D(string path);
	}
}
