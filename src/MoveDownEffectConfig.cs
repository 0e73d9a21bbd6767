using UnityEngine;
using DG.Tweening;

/// <summary>
/// The rows' move down at the end of a turn: its time, its ease and the pause before the next
/// turn.
/// </summary>
[CreateAssetMenu(menuName = "Config/Move Down Effect")]
public class MoveDownEffectConfig : ScriptableObject {
    public float Time = 0.3f;
    public float TimeWaitDown = 0.1f;
    public Ease EaseType = Ease.OutQuad;
}
