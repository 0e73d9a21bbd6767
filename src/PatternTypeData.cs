using UnityEngine;

/// <summary>
/// A block of obstacles cut from a level, with rows and columns counted from its own corner.
/// </summary>
[CreateAssetMenu(menuName = "Data/Pattern")]
public class PatternTypeData : ScriptableObject {
    public ObstacleData[] ObsData = new ObstacleData[0];
    public int Width;
    public int Height;
    public PatternDifficult Difficult;
}
