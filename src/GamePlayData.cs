using UnityEngine;

/// <summary>
/// Shared play values; StartPosY is the launch row, set by the aiming preview.
/// </summary>
[CreateAssetMenu(menuName = "Data/Game Play")]
public class GamePlayData : ScriptableObject {
    public float StartPosY;
}
