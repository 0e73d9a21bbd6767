using UnityEngine;

/// <summary>
/// The laser beam prefabs, and how long a beam or an explosion line stays shown.
/// </summary>
[CreateAssetMenu(menuName = "Config/Laser Effect")]
public class LaserEffectConfig : ScriptableObject {
    public Transform LaserV;
    public Transform LaserH;
    public float EffectTime = 0.3f;
}
