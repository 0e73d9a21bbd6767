// Stand-in for the Tenjin SDK: the desktop variant, which only reports its keys.
using UnityEngine;

public class StandaloneTenjin : BaseTenjin
{
	public override void Init(string apiKey)
	{
		Debug.Log("[Tenjin] init with api key " + apiKey);
	}

	public override void Init(string apiKey, string sharedSecret)
	{
		Debug.Log("[Tenjin] init with api key " + apiKey + " and a shared secret");
	}
}
