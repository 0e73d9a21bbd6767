/*
 * Loads textures from Unity's Resources folders by path, answering a null or empty path with null.
 */
using UnityEngine;

namespace Root
{
	public class UnityLoadResource : ILoadResourceService
	{
		public UnityLoadResource()
		{
		}

		public Texture2D LoadTexture2D(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			// Resources.Load also returns null when no Texture2D exists at this path.
			return Resources.Load<Texture2D>(path);
		}
	}
}
