// Stand-in for the Tenjin SDK: the attribution component that the game's Tenjin factory adds.
using UnityEngine;

public abstract class BaseTenjin : MonoBehaviour
{
	public abstract void Init(string apiKey);

	public abstract void Init(string apiKey, string sharedSecret);
}
