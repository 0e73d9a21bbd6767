using UnityEngine;

/// <summary>
/// The danger warning flash: time per step and its colours.
/// </summary>
[CreateAssetMenu(menuName = "Config/Warning")]
public class WarningConfig : ScriptableObject {
    public float TimeWave = 0.1f;
    public Color WarningColor = Color.red;
    public Color BGColor = Color.red;
}
