// Stand-in for the Tenjin SDK: the desktop variant, which only keeps its keys and reports them.
using UnityEngine;

public class StandaloneTenjin : BaseTenjin
{
	public override void Init(string apiKey)
	{
		ApiKey = apiKey;
		Debug.Log("[Tenjin] init with api key " + apiKey);
	}

	public override void Init(string apiKey, string sharedSecret)
	{
		ApiKey = apiKey;
		SharedSecret = sharedSecret;
		Debug.Log("[Tenjin] init with api key " + apiKey + " and a shared secret");
	}
}
