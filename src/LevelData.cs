using UnityEngine;

/// <summary>
/// The obstacles of one level.
/// </summary>
[CreateAssetMenu(menuName = "Data/Level")]
public class LevelData : ScriptableObject {
    public ObstacleData[] ObsData = new ObstacleData[0];
}
