using UnityEngine;
using System.Collections.Generic;

public static class Tenjin {
    private static Dictionary<string, BaseTenjin> _instances = new Dictionary<string, BaseTenjin>();
    public delegate void DeferredDeeplinkDelegate (Dictionary<string, string> deferredLinkData);

    public static BaseTenjin getInstance(string apiKey) {
        if (!_instances.ContainsKey(apiKey)) {
            _instances.Add(apiKey, createTenjin(apiKey, null));
        }
        return _instances[apiKey];
    }

    public static BaseTenjin getInstance(string apiKey, string sharedSecret) {
        string key = apiKey + "." + sharedSecret;

        if (!_instances.ContainsKey(key)) {
            _instances.Add(key, createTenjin(apiKey, sharedSecret));
        }
        return _instances[key];
    }

    private static BaseTenjin createTenjin(string apiKey, string sharedSecret) {
        GameObject tenjinGameObject = new GameObject ("Tenjin");
        tenjinGameObject.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad (tenjinGameObject);

#if UNITY_IOS && !UNITY_EDITOR
        BaseTenjin tenjin = tenjinGameObject.AddComponent<iOSTenjin>();
#elif UNITY_ANDROID && !UNITY_EDITOR
        BaseTenjin tenjin = tenjinGameObject.AddComponent<AndroidTenjin> ();
#else
        BaseTenjin tenjin = tenjinGameObject.AddComponent<StandaloneTenjin> ();
#endif

        if (sharedSecret != null) {
            tenjin.Init (apiKey, sharedSecret);
        } else {
            tenjin.Init (apiKey);
        }

        return tenjin;
    }
}
