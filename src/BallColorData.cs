using UnityEngine;

/// <summary>
/// Ball tints: normal, raise-damage skill and one-ball-destroy skill.
/// </summary>
[CreateAssetMenu(menuName = "Data/Ball Color")]
public class BallColorData : ScriptableObject {
    public Color NormalColor = Color.white;
    public Color RaiseDamColor = Color.white;
    public Color OneBallColor = Color.white;
}
