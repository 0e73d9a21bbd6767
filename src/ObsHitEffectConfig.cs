using UnityEngine;

/// <summary>
/// The effect played at an obstacle when it is hit, and how long it stays shown.
/// </summary>
[CreateAssetMenu(menuName = "Config/Obstacle Hit Effect")]
public class ObsHitEffectConfig : ScriptableObject {
    public GameObject HitEffect;
    public float EffectTime = 0.5f;
}
