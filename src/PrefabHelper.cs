using UnityEngine;

/// <summary>
/// Creating and removing the objects the game spawns from prefabs.
/// </summary>
public static class PrefabHelper
{
    /// <summary>
    /// Checks a prefab before it is cloned in bulk; a missing one is reported.
    /// </summary>
    public static void SetUpPrefab(GameObject prefab)
    {
        if (prefab == null)
        {
            Debug.LogError("Prefab is not set");
        }
    }

    public static GameObject Clone(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        return Object.Instantiate(prefab);
    }

    /// <summary>
    /// Clones the prefab's whole object and returns that object.
    /// </summary>
    public static GameObject CloneTransform(Transform prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        return Object.Instantiate(prefab.gameObject);
    }

    public static void Destroy(GameObject obj)
    {
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }
}
