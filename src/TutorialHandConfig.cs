using UnityEngine;

/// <summary>
/// The aiming hand hint: it grows to scaleBig (relative to its own scale), then sweeps across.
/// </summary>
[CreateAssetMenu(menuName = "Config/Tutorial Hand")]
public class TutorialHandConfig : ScriptableObject {
    public Vector3 scaleBig = Vector3.one;
    public float scaleToBigTime = 0.3f;
    public AnimationCurve scaleAnimCurve;
    public float moveTime = 1f;
    public AnimationCurve moveAnimCurve;
}
